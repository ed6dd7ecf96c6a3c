/*
 * Models a pet with an id, a name and part and palette lists, filled from PetJson, written back to
 * it, and logged as one text line.
 */
using System.Collections.Generic;

namespace PelroRex.Lib.Model
{
    [System.Serializable]
    public class TamaPet
    {
        protected int mid;
        protected string mpname;
        private bool mhh;
        private bool mhb;

        public List<int> parts;
        public List<int> colors;

        public TamaPet(int id)
        {
            mid = id;
            // The default name appends the id, so pet 3 is named ぺっと3 until init replaces it.
            mpname = "ぺっと"+mid;
            parts = new List<int>() { id , id };
            colors = new List<int>() { 0, 0 };
        }
        public int id
        {
            get { return mid; }
        }
        public string pname
        {
            get { return mpname; }
        }

        //初期化
        public void init(PetJson data)
        {
            // Only the name and lists change; the id from the constructor stays, and the lists are
            // shared with data rather than copied.
            mpname = data.name;
            parts = data.parts;
            colors = data.palettes;
        }
        public PetJson toJson()
        {
            PetJson pjson = new PetJson();
            pjson.id = mid;
            pjson.name = mpname;
            pjson.parts = parts;
            pjson.palettes = colors;

            return pjson;
        }


        //ログ
        public string createLog()
        {
            string data = string.Empty;
            data += "id:" + mid;
            data += ",name:" + mpname;
            data += ",parts:" + parts[0] + "," + parts[1];
            data += ",colors:" + colors[0];
            data += "\n";
            return data;
        }
    }
}
