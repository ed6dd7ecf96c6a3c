/*
 * Holds an avatar's look as six integer codes plus an id, filled from a JSON object or a
 * comma-separated string; GetString writes the codes in the same order the string overload reads
 * them, so its output can be fed back unchanged.
 */
namespace PelroRex.Lib.Model
{
    public class TamaAvatar
    {
        protected int mid;
        protected int msex;
        protected int mhair;
        protected int mface;
        protected int mbody;
        protected int mtops;
        protected int mbottoms;

        /// <summary>
        /// Defaults are sex 1 and codes 1101, 1201, 1301, 1401 and 1508.
        /// </summary>
        public TamaAvatar(int id = 0){
            mid = id;
            msex = 1;
            mbody = 1101;
            mface = 1201;
            mhair = 1301;
            mtops = 1401;
            mbottoms = 1508;
        }

        public int id
        {
            get{
                return mid;
            }
        }
        public int sex{
            get{
                return msex;
            }
        }
        public int hair
        {
            get
            {
                return mhair;
            }
        }
        public int face
        {
            get
            {
                return mface;
            }
        }
        public int body
        {
            get
            {
                return mbody;
            }
        }
        public int tops
        {
            get
            {
                return mtops;
            }
        }
        public int bottoms
        {
            get
            {
                return mbottoms;
            }
        }
        public void init(AvatarJson data){
            msex = data.sex;
            mbody = data.body;
            mface = data.face;
            mhair = data.hair;
            mtops = data.tops;
            mbottoms = data.bottoms;
        }
        /// <summary>
        /// Expects at least six integers in the order sex, body, face, hair, tops, bottoms; fewer
        /// throws IndexOutOfRangeException, a non-number throws FormatException, extra fields are
        /// ignored and the id never changes.
        /// </summary>
        public void init(string avatardata)
        {
            string[] result = avatardata.Split(',');
            msex = int.Parse(result[0]);
            mbody = int.Parse(result[1]);
            mface = int.Parse(result[2]);
            mhair = int.Parse(result[3]);
            mtops = int.Parse(result[4]);
            mbottoms = int.Parse(result[5]);
        }
        /// <summary>
        /// The default avatar gives "1,1101,1201,1301,1401,1508".
        /// </summary>
        public string GetString(){
            return  msex + "," + mbody + "," + mface + "," + mhair + "," + mtops + "," +mbottoms;
        }
    }
}
