/*
 * Builds a layered character from a TamaChara record. It picks asset folders and sprite key
 * prefixes for the b, m, a and k parts plus an optional accessory, and registers named animations
 * whose frames list one key per layer. It then loads, recolors and caches the sprites for the
 * preset animations and shows the first idle frame. createframe reads the ids and mlabels that
 * only minit fills, so frames are built after init has run. createframe fetches each texture
 * through a GameCall, passes it to createsp for palette recoloring and marker detection, and
 * stores the sprite and anchor points in msprites so a repeated key skips loading. The body
 * layer's anchor points place the accessory and carry the per-frame z values and draw order of all
 * five layers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using PelroRex.Lib.Events;
using PelroRex.Lib.Model;
using PelroRex.Lib.Utils;

namespace PelroRex.Lib.View
{
    /// <summary>
    /// おともだちキャラクターを表示するビヘイビア
    /// </summary>
    public class CharaBehaviour : BaseBehaviour
    {
        /// <summary>
        /// 参照しているたまごっちの世代
        /// </summary>
        protected int mver;

        /// <summary>
        /// 参照しているb物のid
        /// </summary>
        protected int mbid;

        /// <summary>
        /// 参照しているm物のid
        /// </summary>
        protected int mmid;

        /// <summary>
        /// 参照しているアクセサリのid
        /// </summary>
        protected int macc;

        /// <summary>
        /// 参照しているa物のid
        /// </summary>
        protected int maid;

        /// <summary>
        /// 参照しているk物のid
        /// </summary>
        protected int mkid;

        /// <summary>
        /// キャラクターを構成するスプライトのラベル文字情報
        /// </summary>
        private List<string> mlabels;

        /// <summary>
        /// 構成要素のパレット番号
        /// </summary>
        private List<int> mpalettes;

        /// <summary>
        /// おともだちの組み立て表示の初期化を行う
        /// </summary>
        /// <param name="chara">キャラクターのデータ</param>
        public Coroutine init(TamaChara chara)
        {
            // resetData runs before the coroutine starts. The returned Coroutine lets a caller
            // yield on it until setup ends, which on success sets mready.
            resetData();
            return StartCoroutine(minit(chara));
        }

        /// <summary>
        /// Runs setup in order: copy the ids, build the labels and key prefixes, register
        /// animations for the growth stage, then build the preset frames and show idle frame 0. A
        /// null chara logs an error and ends without setting mready.
        /// </summary>
        private IEnumerator minit(TamaChara chara)
        {
            if (chara == null)
            {
                Debug.LogError("chara data none.");
                yield break;
            }
            // parts is read by fixed index: 0 is b, 1 is m, 2 is a and 3 is k, so it needs at
            // least four entries. colors becomes mpalettes, and createsp is later passed its
            // entries 0, 1 and 2.
            mver = chara.version;
            mbid = chara.parts[0];
            mmid = chara.parts[1];
            maid = chara.parts[2];
            mkid = chara.parts[3];
            macc = chara.accessory;
            mpalettes = chara.colors;

            // b/m/a が同じで、純正の組み合わせでない場合、mの見た目を別のものにする。
            if (chara.grow == 4 && mbid == mmid && mbid == maid &&
                !CharaManagement.CheckPure(mver, chara.sex, mbid))
            {
                // Only grown characters (grow 4) whose b, m and a ids are all the same, and which
                // are not a pure combination, swap the m part to id 15. The asset labels built
                // below use mmid.
                mmid = 15;
            }

            // 必要なアセットの名前を構成要素ごとに作成
            mlabels = new List<string>();
            // mms, ts and ids are parallel arrays over the four parts. The accessory is added
            // after the loop, so mlabels ends with five entries, one per layer.
            string[] mms = new string[] {"b", "m", "a", "k"};
            string[] ts = new string[] {string.Empty, string.Empty, string.Empty, string.Empty};
            int[] ids = new int[] {mbid, mmid, maid, mkid};
            for (int i = 0; i < 4; i++)
            {
                string mverl;
                string label;
                // Folder choice per part: version 15 or 21 with an id up to 11 uses tg16_ani, and
                // version 17 or 22 with an id up to 5 uses tg16_san. Other versions below 30 use
                // tg16, and 30 or above use tg18. The key prefix is tg16 in every case except the
                // last.
                if (ids[i] <= 11 && (mver == 15 || mver == 21))
                {
                    mverl = "tg16_ani";
                    label = "tg16";
                }
                else if (ids[i] <= 5 && (mver == 17 || mver == 22))
                {
                    mverl = "tg16_san";
                    label = "tg16";
                }
                else if (mver < 30)
                {
                    // 通常
                    mverl = "tg16";
                    label = "tg16";
                }
                else
                {
                    mverl = "tg18";
                    label = "tg18";
                }
                // Example: mver 15 and b id 3 give b = 0003, ts[0] = tg16_b0003 and mlabels[0] =
                // chara/tg16_ani/c0003. Frame keys then append a pose suffix such as _01.
                string b = string.Format("{0:0000}", ids[i]);
                ts[i] = label + "_" + mms[i] + b;
                mlabels.Add("chara/" + mverl + "/c" + b);
            }

            // アクセサリ
            string tacc = "tg18_ac" + macc;
            // The accessory layer gets a label only when macc is positive. With a null label,
            // createframe adds a null sprite for layer 4, even though the grow 4 keys below still
            // name tg18_ac0 frames.
            mlabels.Add(macc > 0 ? "accessory/tg18/ac" + macc : null);

            // A guest gets one idle frame whose five keys are all null, so createframe adds only
            // null sprites and no points. The Image or SpriteRenderer on this object is switched
            // on directly.
            if (chara.isGest)
            {
                AddAnimation("idle", new string[5]);
                if (ImageMode)
                {
                    GetComponent<Image>().enabled = true;
                }
                else
                {
                    GetComponent<SpriteRenderer>().enabled = true;
                }
            }
            // ここから組み立て
            else if (chara.grow == 1)
            {
                // Stage 1 shows only the body. Each array lists one key per layer in the order b,
                // m, a, k, accessory, and here only layer 0 has a key.
                AddAnimation("idle", new[] {ts[0] + "_01", null, null, null, null});
                AddAnimation("walk", new[] {ts[0] + "_05", null, null, null, null});
                AddAnimation("walk", new[] {ts[0] + "_06", null, null, null, null});
                AddAnimation("glad1", new[] {ts[0] + "_02", null, null, null, null});
                AddAnimation("glad1", new[] {ts[0] + "_01", null, null, null, null});
                // Clearing the other labels makes createframe skip those layers whatever their
                // keys hold.
                mlabels[1] = null;
                mlabels[2] = null;
                mlabels[3] = null;
                mlabels[4] = null;
            }
            else if (chara.grow == 2)
            {
                // Stage 2 adds the a part on layer 2, while m, k and the accessory stay empty.
                AddAnimation("idle", new[] {ts[0] + "_01", null, ts[2] + "_01", null, null});
                AddAnimation("walk", new[] {ts[0] + "_05", null, ts[2] + "_01", null, null});
                AddAnimation("walk", new[] {ts[0] + "_06", null, ts[2] + "_01", null, null});
                AddAnimation("glad1", new[] {ts[0] + "_02", null, ts[2] + "_02", null, null});
                AddAnimation("glad1", new[] {ts[0] + "_01", null, ts[2] + "_01", null, null});
                mlabels[1] = null;
                mlabels[3] = null;
                mlabels[4] = null;
            }
            else if (chara.grow == 3)
            {
                // Stage 3 adds the k part on layer 3. Its walk frames keep pose _03 while b and a
                // alternate between _05 and _06.
                AddAnimation("idle", new[] {ts[0] + "_01", null, ts[2] + "_01", ts[3] + "_01", null});
                AddAnimation("walk", new[] {ts[0] + "_05", null, ts[2] + "_05", ts[3] + "_03", null});
                AddAnimation("walk", new[] {ts[0] + "_06", null, ts[2] + "_06", ts[3] + "_03", null});
                AddAnimation("glad1", new[] {ts[0] + "_02", null, ts[2] + "_02", ts[3] + "_01", null});
                AddAnimation("glad1", new[] {ts[0] + "_01", null, ts[2] + "_01", ts[3] + "_01", null});
                mlabels[1] = null;
                mlabels[4] = null;
            }
            else
            {
                // Grown characters use all five layers and the full set of poses. The accessory
                // suffix follows the body pose group: _2 for walk, shy4, sit and sit2, _3 for the
                // first kiss frame, and _1 otherwise.
                AddAnimation("idle", new[] {ts[0] + "_01", ts[1] + "_01", ts[2] + "_01", ts[3] + "_01", tacc + "_1"});
                AddAnimation("idle", new[] {ts[0] + "_01", ts[1] + "_02", ts[2] + "_01", ts[3] + "_01", tacc + "_1"});
                AddAnimation("walk", new[] {ts[0] + "_05", ts[1] + "_12", ts[2] + "_05", ts[3] + "_03", tacc + "_2"});
                AddAnimation("walk", new[] {ts[0] + "_06", ts[1] + "_13", ts[2] + "_06", ts[3] + "_03", tacc + "_2"});
                AddAnimation("glad1", new[] {ts[0] + "_02", ts[1] + "_04", ts[2] + "_02", ts[3] + "_01", tacc + "_1"});
                AddAnimation("glad1", new[] {ts[0] + "_01", ts[1] + "_01", ts[2] + "_01", ts[3] + "_01", tacc + "_1"});
                AddAnimation("glad2", new[] {ts[0] + "_01", ts[1] + "_04", ts[2] + "_02", ts[3] + "_01", tacc + "_1"});
                AddAnimation("glad3", new[] {ts[0] + "_02", ts[1] + "_03", ts[2] + "_02", ts[3] + "_01", tacc + "_1"});
                AddAnimation("shy1", new[] {ts[0] + "_01", ts[1] + "_03", ts[2] + "_02", ts[3] + "_01", tacc + "_1"});
                AddAnimation("shy2", new[] {ts[0] + "_03", ts[1] + "_03", ts[2] + "_02", ts[3] + "_02", tacc + "_1"});
                AddAnimation("shy3", new[] {ts[0] + "_02", ts[1] + "_07", ts[2] + "_02", ts[3] + "_01", tacc + "_1"});
                AddAnimation("shy4", new[] {ts[0] + "_05", ts[1] + "_13", ts[2] + "_05", ts[3] + "_03", tacc + "_2"});
                AddAnimation("shy4", new[] {ts[0] + "_06", ts[1] + "_13", ts[2] + "_06", ts[3] + "_03", tacc + "_2"});
                AddAnimation("anger", new[] {ts[0] + "_04", ts[1] + "_07", ts[2] + "_04", ts[3] + "_01", tacc + "_1"});
                AddAnimation("shock", new[] {ts[0] + "_03", ts[1] + "_08", ts[2] + "_04", ts[3] + "_02", tacc + "_1"});
                AddAnimation("cry", new[] {ts[0] + "_03", ts[1] + "_05", ts[2] + "_03", ts[3] + "_02", tacc + "_1"});
                AddAnimation("kiss", new[] {ts[0] + "_09", ts[1] + "_15", ts[2] + "_07", ts[3] + "_04", tacc + "_3"});
                AddAnimation("kiss", new[] {ts[0] + "_01", ts[1] + "_03", ts[2] + "_02", ts[3] + "_01", tacc + "_1"});
                AddAnimation("sit", new[] {ts[0] + "_07", ts[1] + "_12", ts[2] + "_06", ts[3] + "_03", tacc + "_2"});
                AddAnimation("sit", new[] {ts[0] + "_08", ts[1] + "_13", ts[2] + "_05", ts[3] + "_03", tacc + "_2"});
                AddAnimation("sit2", new[] {ts[0] + "_08", ts[1] + "_13", ts[2] + "_05", ts[3] + "_03", tacc + "_2"});
                AddAnimation("sit2", new[] {ts[0] + "_08", ts[1] + "_12", ts[2] + "_05", ts[3] + "_03", tacc + "_2"});
            }

            // 決められているフレームのスプライトを作る
            yield return presetsps();

            // 最初のidleのフレームを表示する
            yield return SetupFrame("idle", 0);

            // mready is set only after the preset frames are built and idle frame 0 is shown.
            mready = true;
        }

        /// <summary>
        /// スプライトがカメラに映っているか
        /// </summary>
        public bool isCameraVisible()
        {
            // UI Image layers have no renderer visibility, so image mode always reports visible.
            // Otherwise only layer 0's SpriteRenderer is checked.
            if (ImageMode)
            {
                return true;
            }
            return Layers[0].GetComponent<SpriteRenderer>().isVisible;
        }
        /// <summary>
        /// Builds frames only for the animation names listed in Presets; with no Presets nothing is
        /// built here.
        /// </summary>
        protected IEnumerator presetsps()
        {
            List<string> labels;
            if(Presets != null) labels = Presets.labels;
            else            labels = new List<string>();
            foreach (var label in labels)
            {
                yield return createframes(label);
            }
        }
        protected IEnumerator createframes(string akey)
        {
            // An unknown name logs an error and builds nothing; it does not throw.
            if (!Animations.ContainsKey(akey))
            {
                Debug.LogError($"Animation with key [{akey}] not exists!", this);
                yield break;
            }
            foreach (var item in Animations[akey].Frames)
            {
                yield return createframe(item);
            }
        }

        /// <summary>
        /// Turns one frame's layer keys into sprites and anchor points. Keys are indexed like
        /// mlabels, so a frame can hold at most five keys. Layer 0 comes first because the
        /// accessory anchor and the final z order use its points.
        /// </summary>
        protected override IEnumerator createframe(AnimationFrame item)
        {
            // An empty key array leaves Sprites and Points as they were.
            if (item.Keys.Length == 0) { yield break; }
            item.Sprites = new List<Sprite>();
            item.Points = new List<Vector3>();
            for (int i = 0; i < item.Keys.Length; i++)
            {
                var key = item.Keys[i];
                // A missing key, or a layer whose label was cleared for the growth stage, still
                // adds a null entry so Sprites keeps one slot per layer.
                if (key == null || mlabels[i] == null)
                {
                    item.Sprites.Add(null);
                    continue;
                }

                // On a cache hit the sprite is reused. For the body, the cached point list itself
                // is assigned, so the z values written at the end of this method also land in that
                // shared list.
                if (msprites.ContainsKey(key))
                { 
                    // 構成するイメージのキーがキャッシュに存在したので使いまわす
                    item.Sprites.Add(msprites[key].sp);
                    if (i == 0)
                        item.Points = msprites[key].points;
                    continue;
                }
                Texture2D tex2d = null;

                // The listener stores the result in tex2d, and tex2d is checked right after the
                // yield, so the code relies on the listener having run by then.
                GameCall call = new GameCall("GetTexture2D", new object[] { mlabels[i], key });
                call.AddListener((success, data) =>
                {
                    tex2d = data as Texture2D;
                });
                yield return ManagerObject.instance.connect.send(call);

                // A failed load leaves a null sprite for this layer and caches nothing, so the
                // same key is requested again next time.
                if (tex2d == null)
                {
                    Debug.LogWarning("tex2d is null. skip item key:" + key);
                    item.Sprites.Add(null); // エラー 表示できないスプライト
                    continue;
                }

                Sprite sp = null;
                var points = new Vector3[5];
                // basekind stays 0 unless the body has an accessory, and createsp then computes no
                // accessory offset.
                int basekind = 0;
                // 顔パーツ(0の時に アクセサリの位置を求める
                if (i == 0 && mlabels[4] != null)
                {
                    // b patterns
                    string pattern = @"^[a-z0-9]+_b([0-9]+)_([0-9]+)$";
                    // Group 2 of the body key is its pose number; for tg16_b0003_05, bindex is 5.
                    Match match = Regex.Match(item.Keys[0], pattern);
                    int bindex = int.Parse(match.Groups[2].Value);
                    // ac patterns
                    pattern = @"^[a-z0-9]+_ac([0-9]+)_([0-9]+)$";
                    // The accessory key gives the id and the index: with macc 7, tacc is tg18_ac7,
                    // so key tg18_ac7_2 gives id 7 and index 2.
                    match = Regex.Match(item.Keys[4], pattern);
                    int id = int.Parse(match.Groups[1].Value);
                    int index = int.Parse(match.Groups[2].Value);

                    TextAsset tasset = null;
                    // Loads the per-accessory text asset tg18e8_ac plus the id from the accessory
                    // folder; its lines feed getAccesoryPoint.
                    call = new GameCall("GetTextAsset", new object[] { mlabels[4], "tg18e8_ac" + id });
                    call.AddListener((success, data) =>
                    {
                        tasset = data as TextAsset;
                    });
                    yield return ManagerObject.instance.connect.send(call);
                    string[] loadlist = tasset.text.Split(new[] { '\n' });

                    // In createsp, type 1 measures the accessory from the red marker and type 2
                    // from the blue marker.
                    basekind = CharaManagement.getAccesoryType(id);
                    var acp = CharaManagement.getAccesoryPoint(bindex, mbid, maid, id, index, loadlist);
                    // The accessory point goes into points[4] as input for createsp, which
                    // overwrites that slot with the computed offset.
                    points[4] = new Vector3(acp.x, acp.y, -0.004f);
                }

                // Palette mapping: b uses colors[0], a uses colors[1] and k uses colors[2], while
                // m and the accessory use palette 0.
                if (i == 0)
                {
                    sp = createsp(tex2d, mpalettes[0], points, basekind, i);
                }
                else if (i == 2)
                {
                    sp = createsp(tex2d, mpalettes[1], points, basekind, i);
                }
                else if (i == 3)
                {
                    sp = createsp(tex2d, mpalettes[2], points, basekind, i);
                }
                else
                {
                    sp = createsp(tex2d, 0, points, basekind, i);
                }
                item.Sprites.Add(sp);
                // Only the body's five anchors are kept: a zero anchor, then the yellow, red and
                // blue markers, then the accessory.
                if (i == 0)
                { 
                    item.Points.Add(points[0]);
                    item.Points.Add(points[1]);
                    item.Points.Add(points[2]);
                    item.Points.Add(points[3]);
                    item.Points.Add(points[4]);
                }
                // キャッシュセーブ
                VSData vsdata = new VSData
                {
                    sp = sp,
                    points = item.Points
                };
                // Each layer's entry stores item.Points, which holds the body anchors once layer 0
                // is built, so the cache is keyed by sprite key alone.
                msprites.Add(key, vsdata);
            }
            // Without body anchors there is nothing to order, so the layers keep whatever draw
            // order they already have.
            if (item.Points.Count == 0) { yield break; }


            Vector3 pos0 = item.Points[0];
            Vector3 pos1 = item.Points[1];
            Vector3 pos2 = item.Points[2];
            Vector3 pos3 = item.Points[3];
            Vector3 pos4 = item.Points[4];
            // 絵描き順序の設定。
            if (CharaManagement.CheckBackBody(mver, mkid))
            {
                // When CheckBackBody holds for this version and k id, the k layer goes behind the
                // body. In image mode, sibling index sets the draw order, and later siblings draw
                // over earlier ones.
                if (ImageMode)
                {
                    Layers[3].transform.SetSiblingIndex(0);
                    Layers[0].transform.SetSiblingIndex(1);
                    Layers[2].transform.SetSiblingIndex(2);
                    Layers[1].transform.SetSiblingIndex(3);
                    Layers[4].transform.SetSiblingIndex(4);
                }
                else
                {
                    // Sprite mode sets both sortingOrder and z for the order k, b, a, m,
                    // accessory, back to front, with z falling by 0.001 per step from 0.001 to
                    // -0.004.
                    Layers[3].GetComponent<SpriteRenderer>().sortingOrder = -1;
                    Layers[0].GetComponent<SpriteRenderer>().sortingOrder = 0;
                    Layers[2].GetComponent<SpriteRenderer>().sortingOrder = 1;
                    Layers[1].GetComponent<SpriteRenderer>().sortingOrder = 2;
                    Layers[4].GetComponent<SpriteRenderer>().sortingOrder = 4;
                    pos3.z = 0.001f;
                    pos0.z = 0f;
                    pos2.z = -0.001f;
                    pos1.z = -0.002f;
                    pos4.z = -0.004f;
                }
            }
            else if (ImageMode)
            {
                // Normal order, back to front: b, a, m, k, accessory.
                Layers[0].transform.SetSiblingIndex(0);
                Layers[2].transform.SetSiblingIndex(1);
                Layers[1].transform.SetSiblingIndex(2);
                Layers[3].transform.SetSiblingIndex(3);
                Layers[4].transform.SetSiblingIndex(4);
            }
            else
            {
                // The same order in sprite mode, with z falling from 0 for b to -0.004 for the
                // accessory.
                Layers[0].GetComponent<SpriteRenderer>().sortingOrder = 0;
                Layers[2].GetComponent<SpriteRenderer>().sortingOrder = 1;
                Layers[1].GetComponent<SpriteRenderer>().sortingOrder = 2;
                Layers[3].GetComponent<SpriteRenderer>().sortingOrder = 3;
                Layers[4].GetComponent<SpriteRenderer>().sortingOrder = 4;
                pos0.z = 0f;
                pos2.z = -0.001f;
                pos1.z = -0.002f;
                pos3.z = -0.003f;
                pos4.z = -0.004f;
            }
            // Vector3 is a struct, so the edited copies must be written back into the list.
            item.Points[0] = pos0;
            item.Points[1] = pos1;
            item.Points[2] = pos2;
            item.Points[3] = pos3;
            item.Points[4] = pos4;
        }

        /// <summary>
        /// いろづけしたスプライトを作成する
        /// </summary>
        /// <param name="tex2d">読み込んだテクスチャ</param>
        /// <param name="pallete">変更するパレットのid</param>
        /// <param name="offsets">求めた座標値の格納先</param>
        /// <param name="kind">アクセサリの種類</param>
        /// <param name="partid">構成要素の番号</param>
        /// <returns></returns>
        protected Sprite createsp(Texture2D tex2d, int pallete, Vector3[] offsets, int kind, int partid)
        {
            // f, g and h keep the index of the last yellow, red and blue pixel seen on the body.
            // They stay 0 for other layers or when the color is absent.
            int f = 0;
            int g = 0;
            int h = 0;
            int width = tex2d.width;
            int height = tex2d.height;
            Color yellow;

            Color[] originalSource = tex2d.GetPixels();
            Color[] outputSource = new Color[originalSource.Length];

            // GetPixels returns rows from the bottom up, so Length - width is the first pixel of
            // the top row. The four marker pixels are that pixel and the three after it. The
            // clamps keep the indices inside the array for textures narrower than four pixels.
            int p0x = originalSource.Length - width;
            int p0y = originalSource.Length - width + 1;
            int p0z = originalSource.Length - width + 2;
            int p0l = originalSource.Length - width + 3;
            if (p0x >= originalSource.Length)
                p0x = originalSource.Length - 1;
            if (p0y >= originalSource.Length)
                p0y = originalSource.Length - 1;
            if (p0z >= originalSource.Length)
                p0z = originalSource.Length - 1;
            if (p0l >= originalSource.Length)
                p0l = originalSource.Length - 1;
            if (p0x < 0)
                p0x = 0;
            if (p0y < 0)
                p0y = 0;
            if (p0z < 0)
                p0z = 0;
            if (p0l < 0)
                p0l = 0;
            yellow = new Color(1.0f, 1.0f, 0.0f, 1.0f);
            // markerx is the background color: every pixel equal to it becomes transparent.
            // markery, markerz and markerl are the source colors used in place of the body's red,
            // yellow and blue pixels.
            Color markerx = originalSource[p0x];
            Color markery = originalSource[p0y];
            Color markerz = originalSource[p0z];
            Color markerl = originalSource[p0l];

            // cache is the lookup for palette number pallete. Every pixel that is not cleared goes
            // through GetNewColor with it.
            var cache = ColorManagement.GetColorPallet(0, pallete);

            int v_index = 0;
            for (int i = 0; i < originalSource.Length; i++)
            {
                Color pixel = originalSource[i];
                // The four marker pixels are cleared even when they differ from the background, so
                // they never show in the sprite.
                if (pixel == markerx  || 
                    i == p0x || 
                    i == p0y ||
                    i == p0z|| 
                    i == p0l)
                {
                    outputSource.SetValue(Color.clear, v_index);
                }
                else if (partid == 0 && pixel == Color.red)
                {
                    // On the body only, pure red is recolored from markery and its index recorded.
                    // Yellow and blue below do the same with markerz and markerl.
                    g = v_index;
                    var col = ColorManagement.GetNewColor(cache, markery);
                    outputSource.SetValue(col, v_index);
                }
                else if (partid == 0 && pixel == yellow)
                {
                    f = v_index;
                    var col = ColorManagement.GetNewColor(cache, markerz);
                    outputSource.SetValue(col, v_index);
                }
                else if (partid == 0 && pixel == Color.blue)
                {
                    h = v_index;
                    var col = ColorManagement.GetNewColor(cache, markerl);
                    outputSource.SetValue(col, v_index);
                }
                else
                {
                    var col = ColorManagement.GetNewColor(cache, pixel);
                    outputSource.SetValue(col, v_index);
                }
                v_index++;
            }
            // Point filtering avoids blending neighboring pixels, and no mipmaps are made.
            Texture2D modifiedTexture = new Texture2D(width, height, TextureFormat.RGBA32, false);
            modifiedTexture.filterMode = FilterMode.Point;
            modifiedTexture.SetPixels(outputSource);
            modifiedTexture.Apply();
            Sprite createdSprite;
            // The body pivots at its bottom center and other layers at their center. All use 44
            // pixels per unit, the same 44 used for unit in sprite mode.
            if (partid == 0)
            {
                createdSprite = Sprite.Create(modifiedTexture, new Rect(0f, 0f, modifiedTexture.width, modifiedTexture.height), new Vector2(0.5f, 0f), 44f);
            }
            else
            {
                createdSprite = Sprite.Create(modifiedTexture, new Rect(0f, 0f, modifiedTexture.width, modifiedTexture.height), new Vector2(0.5f, 0.5f), 44f);
            }

            // 中心からのオフセットを取る
            float extX = 0.0f;
            // The accessory anchor is measured from a body marker's flat index, kind 1 from red g
            // and kind 2 from blue h. It adds the point's x plus y rows of width pixels. Other
            // kinds keep extX at 0.
            if (kind == 1)
            {
                extX = g + offsets[4].x + offsets[4].y * width;
            }
            else if (kind == 2)
            {
                extX = h + offsets[4].x + offsets[4].y * width;
            }

            // Flat indices become columns and rows. f / width is integer division, so Ceil changes
            // nothing and y is the row plus 1: for width 32 and g 100, x is 4 and y is 4. extX is
            // a float, so its row is extX / width - 0.5 without rounding.
            float disposition_x_0 = f % width;
            float disposition_x_1 = g % width;
            float disposition_x_2 = h % width;
            float disposition_x_3 = extX % width;
            float disposition_y_0 = Mathf.Ceil(f / width) + 1.0f;
            float disposition_y_1 = Mathf.Ceil(g / width) + 1.0f;
            float disposition_y_2 = Mathf.Ceil(h / width) + 1.0f;
            float disposition_y_3 = extX / width - 0.5f;
            float unit;
            // Image mode scales by the layer RectTransform height per texture row and measures
            // from the texture center. With a 32 by 32 texture and g 100, the red offset is (-12 *
            // unit, -12 * unit).
            if (ImageMode)
            {
                unit = Layers[0].GetComponent<RectTransform>().sizeDelta.y / height;
                offsets[0] = Vector3.zero; // 0番目に0が入ります
                offsets[1] = new Vector3((disposition_x_0 - width / 2) * unit, (disposition_y_0 - height / 2)*unit);
                offsets[2] = new Vector3((disposition_x_1 - width / 2) * unit, (disposition_y_1 - height / 2)*unit);
                offsets[3] = new Vector3((disposition_x_2 - width / 2) * unit, (disposition_y_2 - height / 2)*unit);
                offsets[4] = new Vector3((disposition_x_3 - width / 2) * unit, (disposition_y_3 - height / 2)*unit);
            }
            else
            {
                // Sprite mode uses height / 44, so y becomes rows / 44 above the bottom pivot. x
                // is divided by width first and equals pixels from center / 44 only when width
                // equals height. For width 32 and x 4, that is (4 - 16) / 32 * 32 / 44, about
                // -0.27.
                unit = height / 44.0f;
                offsets[0] = Vector3.zero; // 0番目に0が入ります
                offsets[1] = new Vector3((disposition_x_0 - width / 2) / width * unit, (disposition_y_0) / height * unit);
                offsets[2] = new Vector3((disposition_x_1 - width / 2) / width * unit, (disposition_y_1) / height * unit);
                offsets[3] = new Vector3((disposition_x_2 - width / 2) / width * unit, (disposition_y_2) / height * unit);
                offsets[4] = new Vector3((disposition_x_3 - width / 2) / width * unit, (disposition_y_3) / height * unit);
            }

            return createdSprite;
        }
    }
}
