/*
 * A serializable save record for two main characters and a pet, each paired with a flag that says
 * whether it is shown.
 */
using System;

namespace PelroRex.Lib.Model {

	[Serializable]
	public struct SaveCharaJson {

		/** パパメイン表示フラグ */
		public bool enabledChara1;
		/** ママメイン表示フラグ */
		public bool enabledChara2;
		/** ペット表示フラグ */
		public bool enabledPet;
		/** パパデータ */
		public CharaJson chara1;
		/** ママデータ */
		public CharaJson chara2;
		/** ペットデータ */
		public PetJson pet;
	}
}
