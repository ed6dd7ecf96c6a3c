/*
 * Picks a child's gene row and sex for breeding. getChildGene maps a parent pattern of 1 to 14
 * directly onto a row of the fourteen-entry Koku table. For 0 or any other value it rolls a number
 * from 0 to 99 instead, which picks one of four rows and one of four four-row tables. The chosen
 * row's Omote values fill slots 0 to 3 of the caller's array and its Ura values fill slots 4 to 7.
 * getChildSex rolls separately and favours a value different from the parent's. All five tables
 * are static lists built once by the static constructor before either method runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelroRex.Lib.Utils
{
    public class GeneManagement
    {
        /// <summary>
        /// Pattern numbers run from 0 to 15 in steps of one and appear as entries in the tables
        /// below. DNA_PATTERN_TOKU_2_6 (10) is also the modulus that sets getChildGene's table
        /// odds, so changing its value changes both the table contents and the odds.
        /// </summary>
        private const int DNA_PATTERN_NORMAL = 0;
        private const int DNA_PATTERN_TOKU_1_1 = 1;
        private const int DNA_PATTERN_TOKU_1_2 = 2;

        private const int DNA_PATTERN_TOKU_1_3 = 3;

        private const int DNA_PATTERN_TOKU_1_4 = 4;

        private const int DNA_PATTERN_TOKU_2_1 = 5;

        private const int DNA_PATTERN_TOKU_2_2 = 6;

        private const int DNA_PATTERN_TOKU_2_3 = 7;

        private const int DNA_PATTERN_TOKU_2_4 = 8;

        private const int DNA_PATTERN_TOKU_2_5 = 9;

        private const int DNA_PATTERN_TOKU_2_6 = 10;

        private const int DNA_PATTERN_TOKU_3_1 = 11;

        private const int DNA_PATTERN_TOKU_3_2 = 12;

        private const int DNA_PATTERN_TOKU_3_3 = 13;

        private const int DNA_PATTERN_TOKU_3_4 = 14;

        private const int DNA_PATTERN_MAX = 15;

        /// <summary>
        /// Four rows, read by the random branch of getChildGene when the roll's last digit is 3 to
        /// 9, which is 70% of rolls.
        /// </summary>
        private static List<T_DNA_PATTERN> tblDNA_Pattern_Normal; //パターン

        /// <summary>
        /// Four rows, read when the roll's last digit is 0 (10% of rolls).
        /// </summary>
        private static List<T_DNA_PATTERN> tblDNA_Pattern_Kakusei; //パターン

        /// <summary>
        /// Four rows, read when the roll's last digit is 1 (10% of rolls).
        /// </summary>
        private static List<T_DNA_PATTERN> tblDNA_Pattern_Kakusei_Base; //パターン

        /// <summary>
        /// Four rows, read when the roll's last digit is 2 (10% of rolls).
        /// </summary>
        private static List<T_DNA_PATTERN> tblDNA_Pattern_Kakusei_Atama; //パターン

        /// <summary>
        /// Fourteen rows, read only when the parent pattern is 1 to 14, at index pattern minus 1;
        /// the list must keep fourteen rows to match that mapping.
        /// </summary>
        private static List<T_DNA_PATTERN> tblDNA_Pattern_Kakusei_Koku; //パターン

        /// <summary>
        /// Writes eight values into DNA_Kekkon_PatternData and returns the row index used; the
        /// array must already hold at least 8 slots, and any slots past 7 are left as they were.
        /// The array is passed by ref but never replaced, so the caller's own array is filled. Koku
        /// indices (0 to 13) and random-branch indices (0 to 3) overlap, so the return value alone
        /// does not tell which table was read.
        /// </summary>
        public static int getChildGene(int dnaPattern, ref int[] DNA_Kekkon_PatternData)
        {
            int i;
            int childDnaPattern;
            // Pattern 1 to 14 becomes Koku index 0 to 13, so for example 5 gives 4. Pattern 0 and
            // anything outside 1 to 14, negatives included, get the 255 marker, which sends
            // control to the random branch.
            switch (dnaPattern)
            {
                case 0:
                    childDnaPattern = 255;
                    break;
                case 1:
                    childDnaPattern = 0;
                    break;
                case 2:
                    childDnaPattern = 1;
                    break;
                case 3:
                    childDnaPattern = 2;
                    break;
                case 4:
                    childDnaPattern = 3;
                    break;
                case 5:
                    childDnaPattern = 4;
                    break;
                case 6:
                    childDnaPattern = 5;
                    break;
                case 7:
                    childDnaPattern = 6;
                    break;
                case 8:
                    childDnaPattern = 7;
                    break;
                case 9:
                    childDnaPattern = 8;
                    break;
                case 10:
                    childDnaPattern = 9;
                    break;
                case 11:
                    childDnaPattern = 10;
                    break;
                case 12:
                    childDnaPattern = 11;
                    break;
                case 13:
                    childDnaPattern = 12;
                    break;
                case 14:
                    childDnaPattern = 13;
                    break;
                default:
                    childDnaPattern = 255;
                    break;
            }

            // In the direct branch, Omote fills slots 0 to 3 and Ura fills slots 4 to 7, and the
            // method returns before any random roll is made.
            if (childDnaPattern != 255)
            {
                for (i = 0; i < 4; i++) DNA_Kekkon_PatternData[i] = tblDNA_Pattern_Kakusei_Koku[childDnaPattern].Omote[i];

                for (i = 0; i < 4; i++)
                    DNA_Kekkon_PatternData[4 + i] = tblDNA_Pattern_Kakusei_Koku[childDnaPattern].Ura[i];

                return childDnaPattern;
            }

            childDnaPattern = 0;
            // The int overload of Random.Range excludes its upper bound, so ram is 0 to 99. Each
            // quarter below covers exactly 25 values, giving each row index 0 to 3 a 25% chance.
            var ram = Random.Range(0, 100);
            int kind;
            if (ram < 25)
            {
                kind = 0;
                childDnaPattern = 0;
            }
            else if (ram < 50)
            {
                kind = 0;
                childDnaPattern = 1;
            }
            else if (ram < 75)
            {
                kind = 0;
                childDnaPattern = 2;
            }
            else
            {
                kind = 0;
                childDnaPattern = 3;
            }

            // The last digit of ram picks the table independently of the row: 0 gives kind 1, 1
            // gives kind 2, 2 gives kind 3, and 3 to 9 leave kind 0. For example, ram 62 gives row
            // 2 from the Atama table (kind 3), while ram 40 gives row 1 with kind 1.
            if (ram % DNA_PATTERN_TOKU_2_6 < 3)
            {
                kind = 1;
                if (ram % DNA_PATTERN_TOKU_2_6 == 1)
                    kind = 2;
                else if (ram % DNA_PATTERN_TOKU_2_6 == 2) kind = 3;
            }

            // Every kind copies its chosen row the same way as the direct branch: Omote into slots
            // 0 to 3, then Ura into slots 4 to 7.
            if (kind == 0)
            {
                for (i = 0; i < 4; i++) DNA_Kekkon_PatternData[i] = tblDNA_Pattern_Normal[childDnaPattern].Omote[i];

                for (i = 0; i < 4; i++)
                    DNA_Kekkon_PatternData[4 + i] = tblDNA_Pattern_Normal[childDnaPattern].Ura[i];
            }
            else if (kind == 1)
            {
                for (i = 0; i < 4; i++) DNA_Kekkon_PatternData[i] = tblDNA_Pattern_Kakusei[childDnaPattern].Omote[i];

                for (i = 0; i < 4; i++)
                    DNA_Kekkon_PatternData[4 + i] = tblDNA_Pattern_Kakusei[childDnaPattern].Ura[i];
            }
            else if (kind == 2)
            {
                for (i = 0; i < 4; i++) DNA_Kekkon_PatternData[i] = tblDNA_Pattern_Kakusei_Base[childDnaPattern].Omote[i];

                for (i = 0; i < 4; i++)
                    DNA_Kekkon_PatternData[4 + i] = tblDNA_Pattern_Kakusei_Base[childDnaPattern].Ura[i];
            }
            else
            {
                for (i = 0; i < 4; i++) DNA_Kekkon_PatternData[i] = tblDNA_Pattern_Kakusei_Atama[childDnaPattern].Omote[i];

                for (i = 0; i < 4; i++)
                    DNA_Kekkon_PatternData[4 + i] = tblDNA_Pattern_Kakusei_Atama[childDnaPattern].Ura[i];
            }

            // Returns the row index 0 to 3, whichever of the four tables supplied the values.
            return childDnaPattern;
        }

        /// <summary>
        /// Any nonzero parentsex is handled like 1. Since ram is 0 to 99, ram &gt; 30 holds for 69
        /// values. Parentsex 0 therefore yields 1 with a 69% chance, and any other parentsex yields
        /// 0 with a 69% chance. For example, ram 30 with parentsex 0 gives 0.
        /// </summary>
        public static ushort getChildSex(int parentsex)
        {
            ushort sex;
            var ram = Random.Range(0, 100);
            if (parentsex == 0)
            {
                if (ram > 30)
                    sex = 1;
                else
                    sex = 0;
            }
            else
            {
                if (ram > 30)
                    sex = 0;
                else
                    sex = 1;
            }

            return sex;
        }

        /// <summary>
        /// Runs once, before the first use of any static member, so both public methods always see
        /// filled tables. One local list variable is reused, but it is given a new List before each
        /// table is filled, so the five fields never share a list. Clearing the old list instead of
        /// replacing it would also empty the tables already assigned.
        /// </summary>
        static GeneManagement()
        {
#region---------------- タイプ

            var tblDNA_Pattern1 = new List<T_DNA_PATTERN>();

            // Each entry pairs an Omote array with an Ura array of four values each; getChildGene
            // reads indices 0 to 3 of both.
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {0, 1, DNA_PATTERN_TOKU_2_6, DNA_PATTERN_TOKU_3_1},
                new[] {8, 9, 2, 3}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {8, 9, 2, 3},
                new[] {0, 1, DNA_PATTERN_TOKU_2_6, DNA_PATTERN_TOKU_3_1}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {0, 9, DNA_PATTERN_TOKU_2_6, 3},
                new[] {8, 1, 2, DNA_PATTERN_TOKU_3_1}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {8, 1, 2, DNA_PATTERN_TOKU_3_1},
                new[] {0, 9, DNA_PATTERN_TOKU_2_6, 3}));

            tblDNA_Pattern_Normal = tblDNA_Pattern1;

            tblDNA_Pattern1 = new List<T_DNA_PATTERN>();

            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {0, 1, DNA_PATTERN_TOKU_2_6, DNA_PATTERN_TOKU_3_1},
                new[] {DNA_PATTERN_TOKU_3_2, 9, 6, 3}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {8, 9, 2, 3},
                new[] {4, 1, DNA_PATTERN_TOKU_3_4, DNA_PATTERN_TOKU_3_1}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {0, 9, DNA_PATTERN_TOKU_2_6, 3},
                new[] {DNA_PATTERN_TOKU_3_2, 1, 6, DNA_PATTERN_TOKU_3_1}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {8, 1, 2, DNA_PATTERN_TOKU_3_1},
                new[] {4, 9, DNA_PATTERN_TOKU_3_4, 3}));

            tblDNA_Pattern_Kakusei = tblDNA_Pattern1;

            tblDNA_Pattern1 = new List<T_DNA_PATTERN>();

            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {0, 1, DNA_PATTERN_TOKU_2_6, DNA_PATTERN_TOKU_3_1},
                new[] {DNA_PATTERN_TOKU_3_2, 1, 2, DNA_PATTERN_TOKU_3_1}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {8, 1, 2, DNA_PATTERN_TOKU_3_1},
                new[] {4, 9, DNA_PATTERN_TOKU_2_6, 3}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {0, 1, DNA_PATTERN_TOKU_2_6, DNA_PATTERN_TOKU_3_1},
                new[] {DNA_PATTERN_TOKU_3_2, 9, 2, 3}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {8, 9, 2, 3},
                new[] {4, 1, DNA_PATTERN_TOKU_2_6, DNA_PATTERN_TOKU_3_1}));

            tblDNA_Pattern_Kakusei_Base = tblDNA_Pattern1;

            tblDNA_Pattern1 = new List<T_DNA_PATTERN>();

            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {0, 9, DNA_PATTERN_TOKU_2_6, 3},
                new[] {8, 1, 6, DNA_PATTERN_TOKU_3_1}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {8, 1, 2, DNA_PATTERN_TOKU_3_1},
                new[] {0, 9, DNA_PATTERN_TOKU_3_4, 3}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {0, 1, DNA_PATTERN_TOKU_2_6, DNA_PATTERN_TOKU_3_1},
                new[] {8, 9, 6, 3}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {8, 9, 2, 3},
                new[] {0, 1, DNA_PATTERN_TOKU_3_4, DNA_PATTERN_TOKU_3_1}));

            tblDNA_Pattern_Kakusei_Atama = tblDNA_Pattern1;

            tblDNA_Pattern1 = new List<T_DNA_PATTERN>();

            // All fourteen Koku rows share the same Ura values 12, 13, 14 and 15, and only Omote
            // differs. The row order fixes which parent pattern maps to which row.
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {0, 9, DNA_PATTERN_TOKU_2_6, DNA_PATTERN_TOKU_3_1},
                new[] {DNA_PATTERN_TOKU_3_2, DNA_PATTERN_TOKU_3_3, DNA_PATTERN_TOKU_3_4, DNA_PATTERN_MAX}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {8, 1, DNA_PATTERN_TOKU_2_6, DNA_PATTERN_TOKU_3_1},
                new[] {DNA_PATTERN_TOKU_3_2, DNA_PATTERN_TOKU_3_3, DNA_PATTERN_TOKU_3_4, DNA_PATTERN_MAX}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {8, 9, 2, DNA_PATTERN_TOKU_3_1},
                new[] {DNA_PATTERN_TOKU_3_2, DNA_PATTERN_TOKU_3_3, DNA_PATTERN_TOKU_3_4, DNA_PATTERN_MAX}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {8, 9, DNA_PATTERN_TOKU_2_6, 3},
                new[] {DNA_PATTERN_TOKU_3_2, DNA_PATTERN_TOKU_3_3, DNA_PATTERN_TOKU_3_4, DNA_PATTERN_MAX}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {0, 1, DNA_PATTERN_TOKU_2_6, DNA_PATTERN_TOKU_3_1},
                new[] {DNA_PATTERN_TOKU_3_2, DNA_PATTERN_TOKU_3_3, DNA_PATTERN_TOKU_3_4, DNA_PATTERN_MAX}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {0, 9, 2, DNA_PATTERN_TOKU_3_1},
                new[] {DNA_PATTERN_TOKU_3_2, DNA_PATTERN_TOKU_3_3, DNA_PATTERN_TOKU_3_4, DNA_PATTERN_MAX}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {0, 9, DNA_PATTERN_TOKU_2_6, 3},
                new[] {DNA_PATTERN_TOKU_3_2, DNA_PATTERN_TOKU_3_3, DNA_PATTERN_TOKU_3_4, DNA_PATTERN_MAX}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {8, 1, 2, DNA_PATTERN_TOKU_3_1},
                new[] {DNA_PATTERN_TOKU_3_2, DNA_PATTERN_TOKU_3_3, DNA_PATTERN_TOKU_3_4, DNA_PATTERN_MAX}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {8, 2, DNA_PATTERN_TOKU_2_6, 3},
                new[] {DNA_PATTERN_TOKU_3_2, DNA_PATTERN_TOKU_3_3, DNA_PATTERN_TOKU_3_4, DNA_PATTERN_MAX}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {8, 9, 2, 3},
                new[] {DNA_PATTERN_TOKU_3_2, DNA_PATTERN_TOKU_3_3, DNA_PATTERN_TOKU_3_4, DNA_PATTERN_MAX}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {0, 1, 2, DNA_PATTERN_TOKU_3_1},
                new[] {DNA_PATTERN_TOKU_3_2, DNA_PATTERN_TOKU_3_3, DNA_PATTERN_TOKU_3_4, DNA_PATTERN_MAX}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {0, 1, DNA_PATTERN_TOKU_2_6, 3},
                new[] {DNA_PATTERN_TOKU_3_2, DNA_PATTERN_TOKU_3_3, DNA_PATTERN_TOKU_3_4, DNA_PATTERN_MAX}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {0, 9, 2, 3},
                new[] {DNA_PATTERN_TOKU_3_2, DNA_PATTERN_TOKU_3_3, DNA_PATTERN_TOKU_3_4, DNA_PATTERN_MAX}));
            tblDNA_Pattern1.Add(new T_DNA_PATTERN(new[] {8, 1, 2, 3},
                new[] {DNA_PATTERN_TOKU_3_2, DNA_PATTERN_TOKU_3_3, DNA_PATTERN_TOKU_3_4, DNA_PATTERN_MAX}));

            tblDNA_Pattern_Kakusei_Koku = tblDNA_Pattern1;

#endregion
        }
    }
}
