/*
 * A user that also carries a separate fid, fixed at construction.
 */
namespace PelroRex.Lib.Model
{
	public class Friend :User
	{
		protected int mfid;

		public Friend(int id,int fid):base(id){
			mfid = fid;
		}
		public int fid
		{
			get
			{
				return mfid;
			}
		}

	}
}
