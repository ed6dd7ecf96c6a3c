/*
 * A Unity asset holding an ordered list of motion names.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PelroRex.Lib.Model
{
    public class PreSetMotions : ScriptableObject
    {
        public List<string> labels;//モーション名
    }
}
