/*
 * Stores one family tree entry: generation, gender, flags and up to three character slots, filled
 * either from a typed JSON object or from a key-value dictionary that also carries raw tree bytes.
 */
using System.Collections.Generic;
using PelroRex.Lib.Utils;

namespace PelroRex.Lib.Model
{
    public class FamilyTree
	{
		public int fid;
		public int generation;
        public int sex;
		public int deathCount;
		public bool marriage;
        public bool twins;
		public bool death;
		public TamaChara chara1;
        public TamaChara chara2;
		public TamaChara chara3;
        public byte[] binData;

		public FamilyTree(){
			generation = 0;
            sex = 0;
            marriage = false;
            twins = false;
			death = false;
            // A new tree starts with characters 16 and 18 in the first and third slots and an
            // empty second slot.
            chara1 = new TamaChara(16);
            chara2 = null;
			chara3 = new TamaChara(18);
		}
		//初期化
        public void init(byte[] data)
        {
        }
        //初期化Json
        public void init(FamilyTreeJson data){
			// fid, deathCount and binData are not read by this overload and keep their earlier
			// values.
			generation = data.generation;
			sex = data.sex;
			marriage = data.marriage;
            twins = data.twins;
            death = data.death;
            // An id of zero or below leaves the slot null, so cid1 = 0 removes even the default
            // first character.
            if(data.cid1 > 0){
                chara1 = new TamaChara(data.cid1);
            }else{
                chara1 = null;
            }
			if(data.cid2 > 0){
				chara2 = new TamaChara(data.cid2);
			}else{
				chara2 = null;
			}
			if(data.cid3 > 0){
				chara3 = new TamaChara(data.cid3);
			}else{
				chara3 = null;
			}
		}
        //初期化Json
        public void init(Dictionary<string, object> dict)
        {
            // Every key must be present; numbers arrive as MiniJSON longs, and the flags count as
            // set only for the exact string "1".
            this.fid = (int)(long)dict["family_id"];
            // A boxed long can only be unboxed as long, so each value goes through long before
            // narrowing to int; a direct int cast would throw InvalidCastException.
            this.deathCount = (int)(long)dict["dead_cnt"];
            this.generation = (int)(long)dict["gen_cnt"];
            this.sex = (int)(long)dict["gender"];
            // A non-string value makes the cast throw, while a null value compares unequal and
            // gives false.
            this.marriage = (string)dict["marriage_flag"] == "1" ? true : false;
            this.twins = (string)dict["twins_flag"] == "1" ? true : false;
            this.death = (string)dict["death_flag"] == "1" ? true : false;
            this.binData = ByteManagement.Base64url2Bin((string)dict["tree_data"]);
        }
    }
}
