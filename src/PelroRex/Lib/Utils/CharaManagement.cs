using UnityEngine;

namespace PelroRex.Lib.Utils
{
    /// <summary>
    /// Rules of the characters' parts: which characters are pure, how accessories sit, which parts
    /// are drawn behind the body, and which heads take their own colour.
    /// </summary>
    public static class CharaManagement
    {
        /// <summary>
        /// A character is pure when its body id belongs to its sex: even ids are boys (0), odd ids girls (1).
        /// Versions before 30 had no sexes, so all their characters are pure.
        /// </summary>
        public static bool CheckPure(int version, int sex, int bId)
        {
            return version < 30 || bId % 2 == sex;
        }

        /// <summary>
        /// Where an accessory sits: 1 on the face (the red anchor), 2 on the head (the blue anchor).
        /// Odd ids are face accessories, even ids head accessories; 0 is none.
        /// </summary>
        public static int getAccesoryType(int accId)
        {
            if (accId <= 0) { return 0; }
            return (accId % 2 == 1) ? 1 : 2;
        }

        /// <summary>
        /// The accessory's offset in pixels from its anchor, read from the accessory's text asset:
        /// one line "body id,body frame,accessory frame,x,y" a pose; a pose not listed gets no offset.
        /// </summary>
        public static Vector2 getAccesoryPoint(int bindex, int bId, int aId, int accId, int index, string[] lines)
        {
            foreach (string line in lines)
            {
                string[] cols = line.Trim().Split(',');
                int b, bi, ai;
                float x, y;
                if (cols.Length == 5 && int.TryParse(cols[0], out b) && int.TryParse(cols[1], out bi) && int.TryParse(cols[2], out ai)
                    && b == bId && bi == bindex && ai == index && float.TryParse(cols[3], out x) && float.TryParse(cols[4], out y))
                {
                    return new Vector2(x, y);
                }
            }
            return Vector2.zero;
        }

        /// <summary>
        /// The k part (wings, tails) is drawn behind the body for version 30 parts from 40 up.
        /// </summary>
        public static bool CheckBackBody(int version, int kId)
        {
            return version >= 30 && kId >= 40;
        }

        /// <summary>
        /// 1 when the character's head takes the second palette, else 0: characters with an odd id,
        /// in every version.
        /// </summary>
        public static int getHeadColorId(int version, int charaId)
        {
            return (charaId % 2 == 1) ? 1 : 0;
        }
    }
}
