namespace PelroRex.Lib.Utils
{
    /// <summary>
    /// One row of a gene pattern table: four Omote (front) values and four Ura (back) values.
    /// </summary>
    public class T_DNA_PATTERN
    {
        public int[] Omote;
        public int[] Ura;

        public T_DNA_PATTERN(int[] omote, int[] ura)
        {
            Omote = omote;
            Ura = ura;
        }
    }
}
