/*
 * Value struct carrying app identity, login code, owned toys and user settings such as sound and
 * help flags; being a struct, it is copied on assignment.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PelroRex.Lib.Model
{
	public struct AppData {
		public string version;
		public string build;
		public string appId;
		public string package;
		public string keycode;
		public string customerNo;
		public int termsCount;
		public int userId;
        public string loginCode;
        public List<ToyData> toys;
		public string bundle;

		public bool enabledSound;
		public int bgmVolume;
		public int seVolume;

		public bool enabledSearchTarget;

		public bool enabledViewSearchFriend;

		public int enabledStampArea;

        /// <summary>
        /// Bit flags: ToyLinkMain reads and writes bit 0b10 to skip its help panel.
        /// </summary>
        public int checkedHelp;

        public int debugCode;
	}
}
