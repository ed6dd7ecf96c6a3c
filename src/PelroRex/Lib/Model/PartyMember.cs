/*
 * Plain value types for a party: each member refers to a user by index, and a result holds two
 * two-dimensional int tables, a room id, members, achievements and answer records that point at
 * members by index.
 */
using System.Collections.Generic;

namespace PelroRex.Lib.Model
{
    public struct PartyMember{
		public User user;
		public int ch_sex;
		public int index;
		public bool canMarried;
		public string toyKey;
		/// <summary>
		/// Unless given, a member cannot marry and its toy key is the string "0".
		/// </summary>
		public PartyMember (User u,int i,int s,bool m = false,string k = "0")
		{
			user = u;
			ch_sex = s;
			index = i;
			canMarried = m;
			toyKey = k;
		}
	}
	public struct PartyResultData{
		public int[,] fixs;
		public int[,] loves;
		public int roomId;
		public List<PartyMember> members;
		public List<AchieveData> achieves;
		public List<AnsData> ansList;
		public struct AnsData{
			public int firstIndex;
			public int targetIndex;
			public int[] rivalIndexs;
			public int successIndex;
			public AnsData( int fi,int ti,int[] rlist,int success ){
				firstIndex = fi;
				targetIndex = ti;
				rivalIndexs = rlist;
				successIndex = success;

			}
		}

	}

}
