/*
 * Models one character: id, name, growth stage, birth data, appearance part and palette lists, and
 * a guest flag. init fills it from CharaJson, toJson writes it back, and createLog turns it into
 * one text line. The constructor derives the growth stage from the id with the same bands as
 * GetGrow for ids of zero and up.
 */
using System.Collections.Generic;

namespace PelroRex.Lib.Model
{
    [System.Serializable]
	public class TamaChara
	{
		protected int mid;
		protected string mcname;
		protected int mgrow;
		protected bool mgest;

        public int version;
        public int sex;
		public bool twins;
		public int age;
		public string wend;
		public string wstyle;
		public int birthMonth;
		public int birthDay;
		public int generation;
		public int colorver;
		public List<int> parts;
		public List<int> colors;
		public int accessory;

		/// <summary>
		/// For example, id 3 gives stage 2 and id 16 gives stage 4; parts repeat the id four times
		/// and colors start as three zeros.
		/// </summary>
		public TamaChara(int id){
			mid = id;
			version = 34;
			mgest = true;
			mcname = "ゲストたまごっち";
			sex = 0;
			if(mid <= 1){
				mgrow = 1;
			}else if(mid <= 5){
				mgrow = 2;
			}else if(mid <= 11){
				mgrow = 3;
			}else{
				mgrow = 4;
			}
			twins = false;
			age = 1;
			wend = string.Empty;
			wstyle = string.Empty;
			birthMonth = 1;
			birthDay = 1;
			generation = 1;
			parts = new List<int> (){ id, id, id, id };
			colors = new List<int> (){ 0, 0, 0 };
			accessory = 0;

		}
		public bool isGest{
			// Only id 0 counts as a guest, and only while the gest flag holds; the constructor
			// sets it true, so new TamaChara(0) is a guest until init reads gest as false.
			get{ return (mid == 0 && mgest);}
		}
		public int id
		{
			get{ return mid;}
		}
		public string cname
		{
			get{ return mcname;}
		}
		public int grow
		{
			get{ return mgrow;}
		}

		//初期化
		public void init(CharaJson data){
			mgest = data.gest;
			mcname = data.name;
			version = data.version;
			sex = data.sex;
			mgrow = data.grow;
			twins = data.twins;
			age = data.age;
			wend = data.we;
			wstyle = data.ws;
			birthMonth = data.bm;
			birthDay = data.bd;
			generation = data.gene;
			parts = data.parts;
			colors = data.palettes;
			accessory = data.accesory;
			colorver = data.pver;
		}
		/// <summary>
		/// The returned object shares the parts and colors lists with this character.
		/// </summary>
		public CharaJson toJson(){
			CharaJson cjson = new CharaJson ();
            cjson.gest = mgest;
            cjson.id = mid;
            cjson.name = mcname;
            cjson.version = version;
            cjson.sex = sex;
            cjson.grow = mgrow;
            cjson.twins = twins;
            cjson.age = age;
            cjson.we = wend;
            cjson.ws = wstyle;
            cjson.bm = birthMonth;
            cjson.bd = birthDay;
            cjson.gene = generation;
            cjson.parts = parts;
            cjson.palettes = colors;
            cjson.accesory = accessory;
			cjson.pver = colorver;
			return cjson;
		}


		//ログ
		public string createLog()
		{
			string data = string.Empty;
			data += "id:" + mid;
            data += ",ver:" + version;
            data += ",name:" + mcname;
            data += ",sex:" + sex;
			data += ",grow:" + mgrow;
			data += ",twins:" + twins;
			data += ",age:" + age;
			data += ",wend:" + wend;
			data += ",wstyle:" + wstyle;
			data += ",birthMonth:" + birthMonth;
			data += ",birthDay:" + birthDay;
			data += ",generation:" + generation;
			data += ",accessory:" + accessory ;
			// Throws if parts has fewer than four entries or colors fewer than three.
			data += ",parts:" + parts [0] + "," + parts [1] + "," + parts [2] + "," + parts [3];
			data += ",colors:" + colors [0] + "," + colors [1] + "," + colors [2];
			data += ",color_ver:" + colorver;
			data += "\n";
			return data;
		}
		public static int GetGrow(int cid){
			switch(cid){
            case 0:
            case 1:
                return 1;
            case 2:
            case 3:
            case 4:
            case 5:
                return 2;
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
				return 3;
			default:
				return 4;
			}

        }
	}
}
