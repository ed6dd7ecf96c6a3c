/*
 * Builds a pet's layered animation frames at runtime on top of inherited BaseBehaviour state. init
 * registers frame keys from the pet's part ids, presetsps creates frames for each preset label,
 * and createframe loads each texture through the connection, recolours it with createsp and caches
 * the sprite and anchor points in msprites. mready is set only after the idle frame is set up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PelroRex.Lib.Events;
using PelroRex.Lib.Utils;
using PelroRex.Lib.Model;

namespace PelroRex.Lib.View
{
	public class PetBehaviour : BaseBehaviour 
	{
		private List<int> mpalettes;
		private List<string> mlabels;

		/// <summary>
		/// Resets inherited data, then returns the coroutine so callers can yield until the pet is
		/// built.
		/// </summary>
		public Coroutine init(TamaPet pet)
		{
			resetData ();
			return StartCoroutine(_init(pet));
		}
		protected IEnumerator _init(TamaPet pet)
		{
			mpalettes = pet.colors;
			mlabels = new List<string>();

			// parts[0] feeds the _b0 keys and parts[1] the _m0 keys; e.g. bid 3 gives
			// "tg18_b03_01", and two-digit ids still get the 0 prefix.
			int bid = pet.parts[0];
			int fid = pet.parts[1];

			string topc = "tg18" ;
			string topb = topc + "_b0" + bid;
			string topf = topc + "_m0" + fid;
			AddAnimation("idle",new string[2]{topb + "_01",topf + "_01"});
			AddAnimation("walk",new string[2]{topb + "_01",topf + "_01"});
			AddAnimation("walk",new string[2]{topb + "_02",topf + "_02"});
			AddAnimation("glad1",new string[2]{topb + "_03",topf + "_02"});

			// Keys are looked up by position, so key index 0 loads from the first label and index
			// 1 from the second; this order must match the key arrays above.
			mlabels.Add ("pet/" + topc + "/c0" + bid);
			mlabels.Add ("pet/" + topc + "/c0" + fid);
			yield return presetsps();
			yield return SetupFrame("idle",0);
			mready = true;
		}
		protected IEnumerator presetsps()
		{
			List<string> labels;
			if(Presets != null)
			{
				labels = Presets.labels;
			}
			else
			{
				labels = new List<string>();
			}
			foreach(string label in labels)
			{
				yield return createframes(label);
			}
		}
		protected IEnumerator createframes(string akey)
		{
			if(!Animations.ContainsKey(akey))
			{
				Debug.LogError(string.Format("Animation with key [{0}] not exists!",akey), this);
			} 
			foreach (AnimationFrame item in Animations[akey].Frames) 
			{
				yield return createframe(item);
			}
		}
		/// <summary>
		/// For each key, reuses the cached sprite or loads, recolours and caches a new one; anchor
		/// points come only from key 0, and one frame is yielded after each key.
		/// </summary>
		protected override IEnumerator createframe(AnimationFrame item)
		{
			item.Sprites = new List<Sprite>();
			for (int j = 0; j < item.Keys.Length; j++)
			{
				string key = item.Keys[j];
				if(key == null){continue;}
				if(msprites.ContainsKey(key))
				{
					item.Sprites.Add(msprites[key].sp);
					if(j == 0)
					{
						item.Points = msprites[key].points;
					}
				}
				else
				{
					Texture2D tex2d = null;
					GameCall call = new GameCall("GetTexture2D",mlabels[j],key);
					call.AddListener((success,data)=>
					{
						tex2d = data as Texture2D;
					});
					yield return ManagerObject.instance.connect.send(call);

					Sprite sp = null;
					Vector3[] points = new Vector3[2];
					// Only the key-0 layer is recoloured with the pet's first palette entry.
					if(j == 0)
					{
						sp = createsp(tex2d,mpalettes[0],points);
					}
					else
					{
						sp = createsp(tex2d,0,points);//0 is not using...
					}
					item.Sprites.Add(sp);
					if(j == 0)
					{
						// Points hold the origin and the anchor offset from createsp, and are
						// cached with the sprite so later frames reusing the key get the same
						// anchor.
						item.Points = new List<Vector3>();
						item.Points.Add(Vector3.zero);
						item.Points.Add(points[0]);
					}
					VSData vsdata = new VSData();
					vsdata.sp = sp;
					vsdata.points = item.Points;
					msprites.Add(key,vsdata);
				}
				if(j == 0)
				{
					Vector3 pos1 = item.Points[0];
					Vector3 pos2 = item.Points[1];
					// The list is shared with the cache entry, so this depth change persists
					// there; outside ImageMode the second point sits 0.001 apart in z.
					if(!ImageMode)
					{
						pos1.z = 0f;
						pos2.z = -0.001f;
					}
					item.Points[0] = pos1;
					item.Points[1] = pos2;
				}
				yield return null;
			}
		}
		/// <summary>
		/// Recolours the texture through the palette and reports an anchor offset. Pixels equal to
		/// the top-left colour and the two control pixels become clear; pure yellow pixels take the
		/// palette colour of the second control pixel and mark the anchor. A found anchor gives a
		/// bottom-centre pivot, otherwise centred, at 44 pixels per unit.
		/// </summary>
		protected Sprite createsp(Texture2D tex2d,int pallete,Vector3[] offsets)
		{
			int index = 0;
			int width = tex2d.width;
			int height = tex2d.height;
			Color pixel,newpixel;
			Color[] pixels = tex2d.GetPixels();
			Color[] colors = new Color[pixels.Length];
			Color vcolor = new Color(1,1,0,1);
			// GetPixels runs row by row from the bottom, so this is the top row's first pixel and
			// begin2index its third.
			int begin1index = pixels.Length - tex2d.width;
			int begin2index = pixels.Length - tex2d.width + 2;
			Color begincolor1 = pixels[begin1index];
			Color begincolor2 = pixels[begin2index];
			List<Color> colorpallet = ColorManagement.GetColorPallet (0,pallete);
			int index2 = 0;
			for(int i=0;i<pixels.Length;i++)
			{
				pixel = pixels [i];
				if(pixel == begincolor1 || i == begin1index || i == begin2index )
				{
					colors.SetValue(Color.clear,index2);
				}
				else if(pixel == vcolor)
				{
					// The last yellow pixel wins; index stays 0 when none is found.
					index = index2;
					newpixel = ColorManagement.GetNewColor (colorpallet, begincolor2);
					colors.SetValue(newpixel,index2);
				}
				else
				{
					newpixel = ColorManagement.GetNewColor (colorpallet, pixel);
					colors.SetValue(newpixel,index2);
				}
				index2++;
			} 
			Texture2D newtex2d = new Texture2D (width,height, TextureFormat.ARGB32, false);
			newtex2d.filterMode = FilterMode.Point;
			newtex2d.SetPixels(colors);
			newtex2d.Apply();
			Sprite sp;
			if(index > 0)
			{
				sp = Sprite.Create(newtex2d , new Rect(0,0,newtex2d.width,newtex2d.height) , new Vector2(0.5f,0f), 44);
			}
			else 
			{
				sp = Sprite.Create(newtex2d , new Rect(0,0,newtex2d.width,newtex2d.height) , new Vector2(0.5f,0.5f), 44);
			}
			// index/width is integer division, so Ceil changes nothing and +1 moves one row up;
			// width 32 and index 100 give dx 4, dy 4.
			float dx = index % width;
			float dy = Mathf.Ceil(index/width) + 1;
			float scale;
			if(ImageMode)
			{
				// In ImageMode the pixel offset is scaled to the first layer's UI height; width/2
				// and height/2 are integer divisions.
				scale = Layers[0].GetComponent<RectTransform>().sizeDelta.y/height;
				offsets[0] = new Vector3((dx-width/2) * scale,(dy-height/2)*scale);
			}
			else
			{
				scale = height / 44f;
				offsets[0] = new Vector3((dx-width/2) /width * scale,dy / height * scale);
			}
			return sp;
		}
	}
}
