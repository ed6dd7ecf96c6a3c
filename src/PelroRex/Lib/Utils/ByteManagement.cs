/*
 * Builds the fixed-layout binary messages of a toy exchange protocol and parses received ones into
 * ToyUserJson, CharaJson and PetJson models. Every builder calls GetBytes1 to stamp the 256-byte
 * header, then writes the total length at offset 72 and its mode-specific fields. Optional blocks
 * are appended after offset 256, and their start offsets are recorded in header slots such as 204,
 * 208, 212 and 216. The checksum goes into the last two bytes as the final step. Parsing runs
 * base64url text through Base64url2Bin into GetToyUserJson, which follows the 204 and 208 pointers
 * to the character and pet fields. Text in both directions is converted through the shared 16x16
 * mojis table, and GetTamagoBmpBytes packs a texture into the paletted image carried by avatar
 * blocks.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using PelroRex.Lib.Model;

namespace PelroRex.Lib.Utils
{
	/// <summary>
	/// ByteArray utility class
	/// </summary>
	public class ByteManagement
	{
		/// <summary>
		/// TAMAGO code(SJIS domain)
		/// </summary>
		private static byte[] TamagoCode = { 0x54, 0x41, 0x4D, 0x41, 0x47, 0x4F }; //TAMAGO

		/// <summary>
		/// backup file version
		/// </summary>
		private static byte[] VersionCode = { 0x22 }; //ver.2.2.
		
		/// <summary>
		/// security code
		/// </summary>
		private static byte[] SecurityCode = { 0x7C, 0x68, 0x48, 0x97, 0x75, 0xA6, 0x4E, 0x99 };

		/// <summary>
		/// data format initialize
		/// </summary>
		/// <returns>The format code array.</returns>
		private static byte[] FormatCode = {
			0x00, 0x00, 0x00, 0x00, 0x10, 0x00, 0x01, 0x04
		};

		/// <summary>
		/// TAMAGO name char array(256 x 7)
		/// </summary>
		/// <returns>The mojis array.</returns>
		private static List<string> mojis = new List<string>(){
			"\u3000あいうえおかきくけこさしすせそ",
			"たちつてとなにぬねのはひふへほま",
			"みむめもやゆよらりるれろわをんぁ",
			"ぃぅぇぉっゃゅょがぎぐげござじず",
			"ぜぞだぢづでどばびぶべぼぱぴぷぺ",
			"ぽー～…、。（）「」．・！？＆○",
			"×┣◎★┳♪┫↑↓→←￥\u3000０１２",
			"３４５６７８９アイウエオカキクケ",
			"コサシスセソタチツテトナニヌネノ",
			"ハヒフヘホマミムメモヤユヨラリル",
			"レロワヲンァィゥェォッャュョガギ",
			"グゲゴザジズゼゾダヂヅデドバビブ",
			"ベボパピプペポヴ        ",
			"│┌┐┘└├┬┤┴┼━┃┏┓┛┗",
			"ＡＢＣＤＥＦＧＨＩＪＫＬＭＮＯＰ",
			"ＱＲＳＴＵＶＷＸＹＺ％－＋  \n"
		};

		#region ToyProtocol
		/// <summary>
		/// Gets the start bytes.
		/// start Omiyage(きせかえお出かけ)
		/// </summary>
		/// <returns>The start bytes.</returns>
		public static byte[] GetOmiyaStartBytes(){
			// 258 bytes is the 256-byte header plus the 2-byte checksum; opinfo 0x17 with command
			// 0 starts the exchange that GetOmiyaBytes completes with command 58.
			byte[] data = new byte[258];
			GetBytes1(0x17, 0, data);

			// The total length goes at 72 as a 4-byte uint in machine byte order, here 258.
			byte[] lsb = System.BitConverter.GetBytes((uint)data.Length);
			Buffer.BlockCopy (lsb, 0, data, 72, lsb.Length);

			// The sum is taken while the last two bytes are still zero, so they add nothing. This
			// must stay the last write, because any later change would not be reflected in the
			// checksum.
			lsb = BitConverter.GetBytes (ByteManagement.GetCheckSum (data));
			Buffer.BlockCopy (lsb, 0, data, data.Length - 2, lsb.Length);

			return data;
		}

		/// <summary>
		/// Return  omiyage protocol byte data
		/// Get the omiyage bytes.
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="getpp">(Petの有無 )</param>
		public static byte[] GetOmiyaBytes(TextAsset item, int getpp){
			int offset = 0;
			// The item is padded to a multiple of 4 plus up to 4 more: 10 bytes gives 10 + (4 - 2)
			// = 12, and 8 bytes gives 8 + 4 = 12. A null item gives 0 and no block.
			ushort itemsize = (ushort)(item != null ? item.bytes.Length + ((4 - item.bytes.Length % 4)) : 0);
			// 268 is the 256-byte header plus the 12-byte block header of three 4-byte fields,
			// followed by the padded item and the checksum.
			byte[] data = new byte[268+itemsize+2];
			GetBytes1(0x17, 58, data);

			byte[] lsb = System.BitConverter.GetBytes((uint)data.Length);
			Buffer.BlockCopy (lsb, 0, data, 72, lsb.Length);

			// The int 3 fills 187..190, then getpp fills 188..191. Only byte 187 keeps the 3, so
			// the two writes must stay in this order.
			if (getpp > 0) {
				lsb = System.BitConverter.GetBytes (3);
				Buffer.BlockCopy (lsb, 0, data, 187, lsb.Length);
				lsb = System.BitConverter.GetBytes (getpp);
				Buffer.BlockCopy (lsb, 0, data, 188, lsb.Length);
			}

			if (item != null) {
				// Offset slot 212 points the reader at the item block that starts at 256.
				lsb = System.BitConverter.GetBytes (256);
				Buffer.BlockCopy (lsb, 0, data, 212, lsb.Length);
			}

			offset = 256;
			if (item != null) {
				// The block layout is int 2, int 1, the padded size, then the raw item bytes.
				lsb = System.BitConverter.GetBytes (2);
				Buffer.BlockCopy (lsb, 0, data, offset, lsb.Length);
				offset += sizeof(int);

				lsb = System.BitConverter.GetBytes (1);
				Buffer.BlockCopy (lsb, 0, data, offset, lsb.Length);
				offset += sizeof(int);

				// itemsize is a ushort, so only 2 bytes are written, but the cursor moves by a
				// full 4-byte slot and leaves the upper two bytes zero.
				lsb = System.BitConverter.GetBytes (itemsize);
				Buffer.BlockCopy (lsb, 0, data, offset, lsb.Length);
				offset += sizeof(int);

				// Only the raw bytes are copied; the padding bytes before the checksum stay zero.
				lsb = item.bytes;
				Buffer.BlockCopy (lsb, 0, data, offset, lsb.Length);
				offset += itemsize;
			}

			lsb = BitConverter.GetBytes (ByteManagement.GetCheckSum (data));
			Buffer.BlockCopy (lsb, 0, data, data.Length - 2, lsb.Length);

			return data;
		}

		/// <summary>
		/// Gets the start bytes.
		/// start visit
		/// </summary>
		/// <returns>The start bytes.</returns>
		public static byte[] GetVisitStartBytes(){
			byte[] data = new byte[258];
			// Start message for visit mode: opinfo 0x14 with command 0 and no body.
			GetBytes1(0x14, 0, data);

			byte[] lsb = System.BitConverter.GetBytes((uint)data.Length);
			Buffer.BlockCopy (lsb, 0, data, 72, lsb.Length);

			lsb = BitConverter.GetBytes (ByteManagement.GetCheckSum (data));
			Buffer.BlockCopy (lsb, 0, data, data.Length - 2, lsb.Length);

			return data;
		}

		/// <summary>
		/// Gets the start bytes.
		/// complete visit
		/// </summary>
		/// <returns>The start bytes.</returns>
		public static byte[] GetVisitBytes(){
			byte[] data = new byte[258];
			// Same opinfo as the visit start but with command 52; there is no body beyond the
			// header.
			GetBytes1(0x14, 52, data);

			byte[] lsb = System.BitConverter.GetBytes((uint)data.Length);
			Buffer.BlockCopy (lsb, 0, data, 72, lsb.Length);

			lsb = BitConverter.GetBytes (ByteManagement.GetCheckSum (data));
			Buffer.BlockCopy (lsb, 0, data, data.Length - 2, lsb.Length);

			return data;
		}

		/// <summary>
		/// Gets the start bytes.
		/// start visit back
		/// </summary>
		/// <returns>The start bytes.</returns>
		public static byte[] GetBackStartBytes(){
			byte[] data = new byte[258];
			// Start message for the back mode, opinfo 0x15 with command 0; GetBackBytes sends
			// command 54.
			GetBytes1(0x15, 0, data);

			byte[] lsb = System.BitConverter.GetBytes((uint)data.Length);
			Buffer.BlockCopy (lsb, 0, data, 72, lsb.Length);

			lsb = BitConverter.GetBytes (ByteManagement.GetCheckSum (data));
			Buffer.BlockCopy (lsb, 0, data, data.Length - 2, lsb.Length);

			return data;
		}

		/// <summary>
		/// Gets the back bytes.
		/// </summary>
		/// <param name="getpp">(1/0) PP救済アイテム所有</param>
		/// <param name="avt">(バックに表示する場合)アバター画像</param>
		public static byte[] GetBackBytes(int getpp, Texture2D avt){
			// offset1 reserves 12 bytes of block header plus the encoded avatar, and stays 0 when
			// no texture is given.
			int offset1 = 0;
			byte[] avdata = null;

			if (avt != null) {
				avdata = GetTamagoBmpBytes(avt);
				offset1 = 12+avdata.Length;
			}
			byte[] data = new byte[256+offset1+2];
			GetBytes1(0x15, 54, data);

			byte[] lsb = System.BitConverter.GetBytes((uint)data.Length);
			Buffer.BlockCopy (lsb, 0, data, 72, lsb.Length);

			if (getpp > 0) {
				lsb = System.BitConverter.GetBytes (3);
				Buffer.BlockCopy (lsb, 0, data, 187, lsb.Length);
				lsb = System.BitConverter.GetBytes (getpp);
				Buffer.BlockCopy (lsb, 0, data, 188, lsb.Length);
			}

			// The avatar block sits right after the header; SetAvatar records 256 in slot 216.
			int offset = 256;
			if (avdata != null) {
				SetAvatar (offset, data, avdata);
			}

			lsb = BitConverter.GetBytes (ByteManagement.GetCheckSum (data));
			Buffer.BlockCopy (lsb, 0, data, data.Length - 2, lsb.Length);

			return data;
		}

		/// <summary>
		/// Gets the start bytes.
		/// start convert(顔交換)
		/// </summary>
		/// <returns>The start bytes.</returns>
		/// <param name="bkind">バックになるTamago</param>
		/// <param name="pkind">バックに顔表示するTamago</param>
		public static byte[] GetProposeStartBytes(int bkind, int pkind){
			// Start message for the propose mode; unlike the other start messages it also carries
			// the two kinds.
			byte[] data = new byte[258];
			GetBytes1(0x16, 0, data);

			byte[] lsb = System.BitConverter.GetBytes((uint)data.Length);
			Buffer.BlockCopy (lsb, 0, data, 72, lsb.Length);

			// bkind is written as 4 bytes at 136..139, then pkind overwrites 137..140. Byte 136
			// keeps bkind's low byte and 137 holds pkind's low byte in little-endian order.
			lsb = System.BitConverter.GetBytes (bkind);
			Buffer.BlockCopy (lsb, 0, data, 136, lsb.Length);
			lsb = System.BitConverter.GetBytes (pkind);
			Buffer.BlockCopy (lsb, 0, data, 137, lsb.Length);

			lsb = BitConverter.GetBytes (ByteManagement.GetCheckSum (data));
			Buffer.BlockCopy (lsb, 0, data, data.Length - 2, lsb.Length);

			return data;
		}

		/// <summary>
		/// Gets the proposal bytes.
		/// </summary>
		/// <param name="bkind">bkind.</param>
		/// <param name="pkind">pkind.</param>
		/// <param name="sex">(0:♂ 1:♀)</param>
		/// <param name="getpp">PP救済</param>
		/// <param name="pdata">my data bin</param>
		/// <param name="cdata1">child data bin</param>
		/// <param name="cdata2">child data bin</param>
		/// <param name="avt">バックに表示する場合はアバター画像</param>
		public static byte[] GetProposeBytes(int bkind, int pkind, int sex, int getpp, byte[] pdata, byte[] cdata1, byte[] cdata2, Texture2D avt){
			int offset1 = 0;
			byte[] avdata = null;

			if (avt != null) {
				avdata = GetTamagoBmpBytes(avt);
				offset1 = 12+avdata.Length;
			}
			// 39332 = 256 header + 12 block header + 32768 child data + 140 status + 6156 story.
			// The avatar block and checksum are added after it.
			byte[] data = new byte[39332+offset1+2];
			GetBytes1(0x16, 56, data);

			byte[] lsb = System.BitConverter.GetBytes((uint)data.Length);
			Buffer.BlockCopy (lsb, 0, data, 72, lsb.Length);

			// These fields are copied from pdata at the same offsets, so pdata must use the same
			// header layout as the message built here.
			Buffer.BlockCopy (pdata, 95, data, 95, 1);
			Buffer.BlockCopy (pdata, 96, data, 96, 16);
			Buffer.BlockCopy (pdata, 114, data, 114, 2);
			Buffer.BlockCopy (pdata, 116, data, 116, 2);
			Buffer.BlockCopy (pdata, 121, data, 121, 1);
			Buffer.BlockCopy (pdata, 122, data, 122, 2);
			Buffer.BlockCopy (pdata, 124, data, 124, 1);
			Buffer.BlockCopy (pdata, 131, data, 131, 1);
			Buffer.BlockCopy (pdata, 132, data, 132, 2);

			// Bytes 134..135 are cleared; only 2 of the 4 bytes from GetBytes(0) are used.
			lsb = System.BitConverter.GetBytes (0);
			Buffer.BlockCopy (lsb, 0, data, 134, 2);

			// Only the low byte of each kind is kept, at 136 and 137.
			lsb = System.BitConverter.GetBytes ((UInt16)bkind);
			Buffer.BlockCopy (lsb, 0, data, 136, 1);
			lsb = System.BitConverter.GetBytes ((UInt16)pkind);
			Buffer.BlockCopy (lsb, 0, data, 137, 1);

			Buffer.BlockCopy (pdata, 138, data, 138, 2);
			Buffer.BlockCopy (pdata, 142, data, 142, 2);
			// This copies 144..175, which includes 161 and 165..173. Those bytes are overwritten
			// below, so those writes must come after this copy.
			Buffer.BlockCopy (pdata, 144, data, 144, 32);

			// Only the low byte of getChildSex's result is stored, at 161.
			ushort sexa = GeneManagement.getChildSex (sex);
			data [161] = (byte)sexa;

			// The parent gene byte at 173 is passed to getChildGene, which fills the 8-entry
			// array. Each entry is truncated to its low byte and stored at 165..172.
			int parent_gene = pdata [173];
			int[] child_gene = new int[08];
			GeneManagement.getChildGene (parent_gene, ref child_gene);

			lsb = new byte[08];
			for (int i = 0; i < 8; i++) {
				lsb [i] = (byte)(child_gene [i] & 0xFF);
			}

			Buffer.BlockCopy (lsb, 0, data, 165, lsb.Length);
			lsb = new byte[]{ (byte)parent_gene };
			Buffer.BlockCopy (lsb, 0, data, 173, lsb.Length);
			// Here byte 187 is set as a single byte, and getpp follows as a 4-byte uint at
			// 188..191.
			if (getpp > 0) {
				lsb = new byte[] {3};
				Buffer.BlockCopy (lsb, 0, data, 187, lsb.Length);
				lsb = System.BitConverter.GetBytes((uint)getpp);
				Buffer.BlockCopy (lsb, 0, data, 188, lsb.Length);
			}

			// Pointer slots: 204 holds 256 (child block), 208 holds 256 + 32780 = 33036 (status)
			// and 236 holds 33036 + 140 = 33176 (story). 32780 is the 12-byte block header plus
			// 32768 data bytes.
			int offset = 256;
			lsb = System.BitConverter.GetBytes ((UInt32)offset);
			Buffer.BlockCopy (lsb, 0, data, 204, lsb.Length);

			offset = offset+32780;
			lsb = System.BitConverter.GetBytes ((UInt32)offset);
			Buffer.BlockCopy (lsb, 0, data, 208, lsb.Length);

			offset = offset+140;
			lsb = System.BitConverter.GetBytes ((UInt32)offset);
			Buffer.BlockCopy (lsb, 0, data, 236, lsb.Length);

			// The cursor is reset so the blocks are written at exactly the offsets just recorded.
			offset = 256;

			//child1
			lsb = System.BitConverter.GetBytes (0);
			Buffer.BlockCopy (lsb, 0, data, offset, lsb.Length);
			offset += sizeof(int);

			lsb = System.BitConverter.GetBytes (1);
			Buffer.BlockCopy (lsb, 0, data, offset, lsb.Length);
			offset += sizeof(int);

			// The size 32768 is written as a 2-byte ushort inside a 4-byte slot.
			lsb = System.BitConverter.GetBytes ((ushort)32768);
			Buffer.BlockCopy (lsb, 0, data, offset, lsb.Length);
			offset += sizeof(int);

			// cdata1 is copied in full from 268. A shorter array leaves the rest of the 32768-byte
			// slot zero, because the cursor then moves by the fixed slot size.
			lsb = cdata1;
			Buffer.BlockCopy (lsb, 0, data, offset, lsb.Length);
			offset += 32768;

			// my status
			int offsetIndex1 = System.BitConverter.ToInt32 (pdata, 208);
			// The status block is found through pdata's own pointer at 208, so its position in
			// pdata may differ from its fixed position 33036 here.
			Buffer.BlockCopy (pdata, offsetIndex1, data, offset, 140);
			offset += 140;

			// my story
			int offsetIndex22 = System.BitConverter.ToInt32 (pdata, 236);
			// The story is 6156 bytes located through pdata's pointer at 236; afterwards offset is
			// 39332, the end of the fixed part.
			Buffer.BlockCopy (pdata, offsetIndex22, data, offset, 6156);
			offset += 6156;

			// An avatar block goes after the fixed part, and its start is recorded in slot 216.
			if (avdata != null) {
				SetAvatar (offset, data, avdata);
			}

			lsb = BitConverter.GetBytes (ByteManagement.GetCheckSum (data));
			Buffer.BlockCopy (lsb, 0, data, data.Length - 2, lsb.Length);

			return data;
		}

		#endregion

		#region Codec

		/// <summary>
		/// String to base64 safe format.
		/// </summary>
		/// <returns>The base64url.</returns>
		/// <param name="str">Return string.</param>
		public static string String2Base64url(string str){
			// The string is encoded as UTF-8 before the base64url step.
			return Bin2Base64url(System.Text.Encoding.UTF8.GetBytes(str));
		}

		/// <summary>
		/// Bin the 2 base64original.
		/// </summary>
		/// <returns>The 2 base64original.</returns>
		/// <param name="data">Data.</param>
		public static string Bin2Base64url(byte[] data){
			
			// Standard base64 becomes URL-safe by mapping '+' to '-' and '/' to '_' and dropping
			// '=' padding.
			var encoded= Convert.ToBase64String(data)
				.Replace ('+', '-')
				.Replace ('/', '_')
				.TrimEnd(new char[]{'='});
			Debug.Log (encoded);
			return encoded;
		}

		/// <summary>
		/// Base64original the 2 bin.
		/// </summary>
		/// <returns>The 2 bin.</returns>
		/// <param name="b64urlstr">B64urlstr.</param>
		public static byte[] Base64url2Bin(string b64urlstr){

			// The padding dropped by Bin2Base64url is restored before decoding: a length of 10
			// gives 10 % 4 = 2, so two '=' are added; a length of 8 needs none.
			var paddingCount = b64urlstr.Length % 4;
			if (paddingCount != 0) {
				paddingCount = 4 - paddingCount;
			}
			var decoded = Convert.FromBase64String((b64urlstr +new String('=',paddingCount))
				.Replace ('-', '+')
				.Replace ('_', '/'));

			return decoded;
		}

		/// <summary>
		/// Gets the tamago user json.
		/// </summary>
		/// <returns>The model using parameter of Json.</returns>
		/// <param name="base64url">Base6url string.</param>
		public static ToyUserJson GetToyUserJson(string base64url){
			byte[] data = Base64url2Bin (base64url);
			// Messages of 256 bytes or less are rejected because the parser below reads block
			// pointers that lead past the header.
			if (data.Length <= 256) {
				//omiyage data
				throw new System.Exception ("bytes format failed:"+data.Length);
			}
			return GetToyUserJson (data);
		}

		/// <summary>
		/// Gets the tamago user json.
		/// </summary>
		/// <returns>The status model using parameter of Json.</returns>
		/// <param name="data">bin data.</param>
		public static ToyUserJson GetToyUserJson(byte[] data){
			ToyUserJson toyuser = new ToyUserJson ();

			// The nickname is 16 bytes at 96, so it holds at most 8 characters.
			byte[] buffer = new byte[16];
			Buffer.BlockCopy (data, 96, buffer, 0, buffer.Length);
			toyuser.nickname = GetTamagoMoji (buffer);

			toyuser.random1 = GetRandomId (data, 1);
			toyuser.random3 = GetRandomId (data, 3);

			toyuser.enabledChara1 = true;
			toyuser.chara1 = GetCharaJson (data, 1);
			// The second character is read only when byte 131 equals 1.
			if (toyuser.chara1.twins) {
				toyuser.enabledChara2 = true;
				toyuser.chara2 = GetCharaJson (data, 2);
			}

			//pet
			toyuser.pet = GetPetJson (data);
			// The pet counts as present when its id is positive; binData keeps the same array that
			// was parsed.
			toyuser.enabledPet = toyuser.pet.id > 0;
			toyuser.binData = data;
			return toyuser;
		}

		/// <summary>
		/// Gets the chara grow.
		/// </summary>
		/// <returns>The chara grow.</returns>
		/// <param name="baseId">Base identifier.</param>
		public static int GetCharaGrow(int baseId){
			// The ranges are 1 or less → 1, 2..5 → 2, 6..11 → 3, and anything higher → 4; for
			// example 7 gives 3.
			if (baseId <= 1) {
				return 1;
			} else if (baseId <= 5) {
				return 2;
			} else if (baseId <= 11) {
				return 3;
			}
			return 4;
		}

		/// <summary>
		/// Gets the tamago moji.
		/// </summary>
		/// <returns>The tamago moji.</returns>
		/// <param name="base64url">Base64 url.</param>
		public static string GetTamagoMoji(string base64url){
			byte[] data = Base64url2Bin (base64url);
			return GetTamagoMoji (data);
		}

		/// <summary>
		/// Gets the tamago moji.
		/// </summary>
		/// <returns>The tamago moji.</returns>
		/// <param name="buffer">Buffer.</param>
		public static string GetTamagoMoji(byte[] buffer){
			string rtn = string.Empty;
			// Input is read in 2-byte pairs; a pair whose first byte is not 0x04, such as zero
			// fill, produces nothing.
			for (int i = 0; i < buffer.Length; i+=2) {
				if (buffer [i] == 0x04) {
					int vld = buffer [i+1] >> 4;
					int hrz = buffer [i + 1] & 0xF;
					// The high nibble picks the row and the low nibble the column: the pair 0x04,
					// 0x21 yields mojis[2][1].
					rtn += mojis [vld] [hrz];
				}
			}
			return rtn;
		}

		/// <summary>
		/// ひかりTamago文字列(256文字制限)
		/// </summary>
		/// <returns>The array of bytes.</returns>
		/// <param name="mes">Message.</param>
		private static byte[] getTamagoMojiBytes(string mes){
			// Each character becomes two bytes: a marker byte followed by its table position.
			byte[] rtn = new byte[mes.Length * 2];
			int cnt = 0;
			for (int i = 0; i < mes.Length; i++) {
				rtn [cnt++] = 0x40;
				byte mes1 = 0;
				for (int j = 0; j < 16; j++) {
					for (int k = 0; k < 16; k++) {
						if (mojis [j] [k] == mes [i]) {
							string moji1 = Convert.ToString (j, 16);
							string moji2 = Convert.ToString (k, 16);
							// Row and column are single hex digits, so joining them gives j * 16 +
							// k; j = 2, k = 1 gives 0x21.
							mes1 = Convert.ToByte (moji1+moji2, 16);
						}
					}
				}
				rtn [cnt++] = mes1;
			}
			return rtn;
		}

		/// <summary>
		/// Gets the random identifier.
		/// data selector 1・3
		/// data offset 114 or 142
		/// </summary>
		/// <returns>The random identifier.</returns>
		/// <param name="data">Data.</param>
		/// <param name="kind">Kind.</param>
		public static int GetRandomId(byte[] data, int kind){
			// Kind 3 reads the ushort at 142; any other kind reads the one at 114.
			return ((kind) == 3 ? 
				System.BitConverter.ToUInt16(data,142) :
				System.BitConverter.ToUInt16(data,114) );
		}

		/// <summary>
		/// Gets the pet status.
		/// </summary>
		/// <returns>The pet status.</returns>
		/// <param name="data">bin data</param>
		public static PetJson GetPetJson(byte[] data){
			// The pointer at 204 gives the child block. Skipping its 12-byte header and then 32
			// more bytes reaches the pet id, which is followed by the accessory.
			uint offextpos = System.BitConverter.ToUInt32 (data, 204);
			int offextpos2 = (int)offextpos + sizeof(int) * 3;
			//dbexpos
			int offstatuspos = offextpos2 + (sizeof(int) * 8);

			// get pet info
			short petid = System.BitConverter.ToInt16 (data, offstatuspos);
			offstatuspos += 2;
			short petacc = System.BitConverter.ToInt16 (data, offstatuspos);
			// The pet colour is a single header byte at 146, not part of the block.
			int petcol = data [146];

			PetJson pet = new PetJson ();
			pet.id = petid;
			// pet.nameはToyからわからないのでその場で空にしています
			pet.name = "???";

			List<int> parts = new List<int> ();
			parts.Add (petid);
			parts.Add (petacc);
			pet.parts = parts;

			List<int> palettes = new List<int> ();
			palettes.Add(petcol);
			pet.palettes = palettes;

			return pet;
		}

		/// <summary>
		/// Gets the chara status.
		/// </summary>
		/// <returns>The chara status.</returns>
		/// <param name="data">bin data</param>
		/// <param name="kind">chara1 or chara2</param>
		public static CharaJson GetCharaJson(byte[] data, int kind){
			ManagerObject.PutLog("check bindata chara:"+kind, true);

			// The parts area starts 12 bytes into the block pointed to by 204. Chara 1 reads four
			// shorts there, chara 2 reads them 16 bytes further on, and the accessory is a uint at
			// +36.
			uint offextpos = System.BitConverter.ToUInt32 (data, 204);
			int offextpos2 = (int)offextpos + sizeof(int) * 3;
			ushort grow = System.BitConverter.ToUInt16(data, 124);
			string name = string.Empty;
			int twins = data [131];

			int offstatuspos = 0;
			byte[] buffer;
			if (kind == 1) {
				offstatuspos = offextpos2;
			} else {
				offstatuspos = offextpos2+16;
			}
			buffer = new byte[8];
			Buffer.BlockCopy (data, offstatuspos, buffer, 0, buffer.Length);

			ManagerObject.PutLog("parts-------", true);
			ManagerObject.PutLog("0x"+listput(buffer), true);

			short faceids = System.BitConverter.ToInt16(data,offstatuspos);
			offstatuspos += 2;
			short bodyids = System.BitConverter.ToInt16(data,offstatuspos);
			offstatuspos += 2;
			short rhandids = System.BitConverter.ToInt16(data,offstatuspos);
			offstatuspos += 2;
			short lhandids = System.BitConverter.ToInt16(data,offstatuspos);

			// get chara data
			uint acc = System.BitConverter.ToUInt32 (data, offextpos2+36);
			// The status block pointed to by 208 is read past its 12-byte header.
			uint offstatuspos2 = System.BitConverter.ToUInt32 (data, 208);

			int offstatuspos3 = (int)offstatuspos2 + sizeof(int) * 3;
			//dbexpos
			int count = offstatuspos3;

			// Layout from the status base: sex at +0, age at +2, birth month at +68, birth day at
			// +69, gene at +70..71, first name at +72 and second name at +92, each 18 bytes.
			ushort sex = data [count];
			count++;
			count++;
			ushort age = data [count];
			count += 2;

			//eveid、evegeneration、eveexp、evebirthmonth、evebirthday、garbage
			count += 64;
			ushort bm = data [count];
			count++;
			ushort bd = data [count];
			count++;

			ushort gene = System.BitConverter.ToUInt16 (data, count);
			count += 2;

			// get Chara name1
			if (kind == 1) {
				buffer = new byte[18];
				Buffer.BlockCopy (data, count, buffer, 0, buffer.Length);
				name = GetTamagoMoji (buffer);
			}
			count += 18;
			count += 2;
			//garbage
			if (kind == 2) {
				buffer = new byte[18];
				Buffer.BlockCopy (data, count, buffer, 0, buffer.Length);
				name = GetTamagoMoji (buffer);
			}
			count += 18;
			count++;
			count++;

			// Chara 1 colours come from header bytes 162..164, chara 2 colours from 66..68.
			buffer = new byte[3];
			if (kind == 1) {
				Buffer.BlockCopy (data, 162, buffer, 0, buffer.Length);
			} else {
				Buffer.BlockCopy (data, 66, buffer, 0, buffer.Length);
			}
			ManagerObject.PutLog("color-------", true);
			ManagerObject.PutLog("0x"+listput(buffer), true);

			int col = buffer [0];
			int bgcol = buffer [1];
			int col2 = buffer [2];

			//check byte version
			buffer = new byte[8];
			// Bytes 248..255 pick the version. Headers written by GetBytes1 from FormatCode match
			// the third test and read as 34; unmatched bytes fall back to 30 with a warning.
			Buffer.BlockCopy (data, 248, buffer, 0, buffer.Length);
			int version = 0;
			if (buffer [3] == 0x20 && buffer [6] == 0x01 && buffer [7] == 0x06) {
				// tama2.0
				version = 30;
				//tama2.1
			} else if (buffer [3] == 0x40 && buffer [6] == 0x01 && buffer [7] == 0x06) {
				version = 31;
				// hikari1
			} else if (buffer [4] == 0x10 && buffer [6] == 0x01 && buffer [7] == 0x04) {
				version = 34;
			} else {
				Debug.LogWarning ("unknown toy version:0x" + listput (buffer));
				version = 30;
			}

			CharaJson chara = new CharaJson ();
			chara.version = version;
			chara.id = faceids;
			chara.sex = sex;
			chara.name = name;
			chara.grow = grow;
			chara.gene = gene;
			chara.age = age;
			chara.bm = bm;
			chara.bd = bd;
			chara.accesory = (int)acc;

			List<int> parts = new List<int> ();
			parts.Add (faceids);
			parts.Add (bodyids);
			parts.Add (rhandids);
			parts.Add (lhandids);
			chara.parts = parts;

			List<int> palettes = new List<int> ();
			palettes.Add(col);
			palettes.Add(bgcol);
			palettes.Add(col2);
			chara.palettes = palettes;

			// twins is true only when byte 131 is exactly 1.
			chara.twins = twins == 1;

			// 28 bytes at 8..35 decode to at most 14 characters.
			buffer = new byte[28];
			Buffer.BlockCopy (data, 8, buffer, 0, buffer.Length);
			chara.ws = GetTamagoMoji (buffer);

			// 10 bytes at 36..45 decode to at most 5 characters.
			buffer = new byte[10];
			Buffer.BlockCopy (data, 36, buffer, 0, buffer.Length);
			chara.we = GetTamagoMoji (buffer);

			return chara;
		}

		/// <summary>
		/// Gets the bytes.
		/// set backup header(256 byte)
		/// </summary>
		/// <returns>The bytes.</returns>
		/// <param name="data">Data.</param>
		private static byte[] GetBytes1(int opinfo, int command, byte[] data){
			// Bytes 0..5 get TamagoCode, 76 opinfo, 77 VersionCode, 82..89 SecurityCode, 94
			// command and 248..255 FormatCode. opinfo is written as 4 bytes and VersionCode then
			// overwrites byte 77, so the order matters. Callers in this class ignore the returned
			// array.
			byte[] buffer = TamagoCode;
			Buffer.BlockCopy (buffer, 0, data, 0, buffer.Length);

			buffer = System.BitConverter.GetBytes(opinfo);
			Buffer.BlockCopy (buffer, 0, data, 76, buffer.Length);
			buffer = VersionCode;
			Buffer.BlockCopy (buffer, 0, data, 77, buffer.Length);
			buffer = SecurityCode;
			Buffer.BlockCopy (buffer, 0, data, 82, buffer.Length);
			buffer = new byte[] { (byte)command };
			Buffer.BlockCopy (buffer, 0, data, 94, buffer.Length);
			buffer = FormatCode;
			Buffer.BlockCopy (buffer, 0, data, 248, buffer.Length);
			return data;
		}

		/// <summary>
		/// Sets the avatar.
		/// </summary>
		/// <returns>The avatar.</returns>
		/// <param name="offset">Offset.</param>
		/// <param name="data">Data.</param>
		/// <param name="avatar">Avatar.</param>
		private static int SetAvatar(int offset, byte[] data, byte[] avatar){
			// Slot 216 gets the block start. The block holds int 3, int 1, a padded size and the
			// raw image. The return value is the offset just past the image, which callers here
			// ignore.
			byte[] lsb = System.BitConverter.GetBytes (offset);
			Buffer.BlockCopy (lsb, 0, data, 216, lsb.Length);

			lsb = System.BitConverter.GetBytes (3);
			Buffer.BlockCopy (lsb, 0, data, offset, lsb.Length);
			offset += sizeof(int);

			lsb = System.BitConverter.GetBytes (1);
			Buffer.BlockCopy (lsb, 0, data, offset, lsb.Length);
			offset += sizeof(int);

			// The size field uses the same padding rule as GetOmiyaBytes, for example 1263 → 1264.
			// Only avatar.Length bytes are copied.
			lsb = System.BitConverter.GetBytes((ushort)(avatar.Length + ((4 - avatar.Length % 4))));
			Buffer.BlockCopy (lsb, 0, data, offset, lsb.Length);
			offset += sizeof(int);

			lsb = avatar;
			Buffer.BlockCopy (lsb, 0, data, offset, lsb.Length);
			offset += lsb.Length;
			return offset;
		}

		/// <summary>
		/// Textureのbin format(50x50)
		/// </summary>
		/// <returns>The Tamago bin.</returns>
		/// <param name="texture">Texture.</param>
		public static byte[] GetTamagoBmpBytes(Texture2D texture){
			// The first pass collects distinct 16-bit colours in first-seen order. The second pass
			// writes one palette index per pixel as hex text, which is then converted to bytes.
			var codes = texture.GetPixels ();
			var colorlist = new List<UInt16> ();
			Color cubase = new Color (0, 1f, 0, 1);
			var imageString = string.Empty;

			short[] doubleExpression = new short[2];
			int cnt = 0, cnt2 = 0;
			for (cnt = 0; cnt < codes.Length; cnt++) {
				// Fully transparent pixels are replaced by opaque green, so they all share one
				// palette entry.
				Color cuarr = codes [cnt].a == 0 ? cubase : codes [cnt];
				var cu16 = ColorManagement.color24To16bit (cuarr);
				if (!colorlist.Contains (cu16)) {
					//新規
					Debug.LogFormat ("new:{0:X2}{1:X2}{2:X2}:{3:X2}", (int)(cuarr.r*255),(int)(cuarr.g*255),(int)(cuarr.b*255),cu16);
					colorlist.Add (cu16);
				}
			}

			for (cnt = 0; cnt < codes.Length; cnt++) {
				Color cuarr = codes [cnt].a == 0 ? cubase : codes [cnt];
				var cu16 = ColorManagement.color24To16bit (cuarr);
				var n = (short)colorlist.IndexOf (cu16);
				// With more than 16 colours each pixel takes one byte (two hex digits); otherwise
				// two pixels share a byte.
				if (colorlist.Count > 16) {
					imageString += string.Format ("{0:X2}",n);
				} else {
					// The second pixel of each pair goes in the high nibble. With an odd pixel
					// count the final pixel is never written.
					doubleExpression[cnt % 2] = n;
					if (cnt % 2 == 1) {
						imageString += string.Format ("{0:X}{1:X}", doubleExpression[1], doubleExpression[0]);
					}
				}
			}
					
			byte[] buffer;
			byte[] bmpbin = StringToByteArray(imageString);
			// Unity's GetPixels lists rows bottom to top, and reversing the whole array puts the
			// top row first. That reversal also flips pixel order within each row, which the
			// per-row reversal below restores.
			Array.Reverse(bmpbin);

			// The 6-byte header holds width, height, colour count, 0, 1 and 255. It is followed by
			// 2 bytes per colour and then the pixel bytes.
			byte[] data = new byte[(6+(colorlist.Count*2)+bmpbin.Length)];
			data [0] = (byte)(texture.width);
			data [1] = (byte)(texture.height);
			data [2] = (byte)colorlist.Count;
			data [3] = 0;
			data [4] = 1;
			data [5] = 255;

			cnt = 6;
			foreach (var c in colorlist) {
				var cr = (short)c;
				buffer = BitConverter.GetBytes (cr);
				// Each colour is stored high byte first on a little-endian machine.
				Array.Reverse (buffer);
				Buffer.BlockCopy (buffer, 0, data, cnt, buffer.Length);
				cnt += buffer.Length;
			}

			// Row size in bytes: a 50x50 image with 16 or fewer colours has 25-byte rows and 1250
			// pixel bytes in total.
			cnt2 = colorlist.Count > 16 ? (texture.width) : (texture.width/2);
			for (cnt = 0; cnt < bmpbin.Length;) {
				// A final partial chunk is shortened so the copy stays inside bmpbin.
				if (cnt + cnt2 >= bmpbin.Length) {
					cnt2 = bmpbin.Length - cnt;
				}
				buffer = new byte[cnt2];
				Buffer.BlockCopy (bmpbin, cnt, buffer, 0, buffer.Length);
				Array.Reverse (buffer);
				Buffer.BlockCopy (buffer, 0, data, cnt+6+(colorlist.Count*2), buffer.Length);
				cnt += buffer.Length;
			}

			return data;
		}

		/// <summary>
		/// Strings the array of bytes.
		/// </summary>
		/// <returns>The array of bytes.</returns>
		/// <param name="hex">Hexadecimal.</param>
		private static byte[] StringToByteArray(string hex) {
			// Two hex characters make each byte, high nibble first; an odd-length string is
			// rejected.
			if (hex.Length % 2 == 1)
				throw new Exception("The binary key cannot have an odd number of digits");

			int NumberChars = hex.Length / 2;
			byte[] bytes = new byte[NumberChars];
			int cnt = 0;
			for (int i = 0; i < NumberChars; i++) {
				bytes[i] = (byte)((GetHexVal(hex[cnt]) << 4) + (GetHexVal(hex[cnt + 1])));
				cnt += 2;
			}
			return bytes;
		}

		/// <summary>
		/// Gets the hexadecimal value.
		/// </summary>
		/// <returns>The hexadecimal value.</returns>
		/// <param name="hex">Hexadecimal.</param>
		private static int GetHexVal(char hex) {
			// '0'..'9' are 48..57 and map to 0..9; anything else has 55 subtracted, so 'A'..'F'
			// map to 10..15. This works because string.Format with X produces uppercase digits.
			int val = (int)hex;
			//For uppercase A-F letters:
			return val - (val < 58 ? 48 : 55);
		}

		#endregion

		#region misc

		/// <summary>
		/// Gets the check sum.
		/// </summary>
		/// <returns>The check sum.</returns>
		/// <param name="data">Data byte list.</param>
		public static UInt16 GetCheckSum(byte[] data){
			UInt16 sum = 0;
			for (int cnt = 0; cnt < data.Length; cnt++) {
				// The ushort sum wraps modulo 65536; for example 258 bytes of 0xFF total 65790,
				// which is stored as 254.
				sum += data [cnt];
			}
			Debug.Log ("ByteManagement:GetCheckSum:sum:"+sum);
			return sum;
		}

		/// <summary>
		/// Listput the specified data.
		/// </summary>
		/// <param name="data">Data byte list.</param>
		private static string listput<T>(List<T> data){
			string rtn = string.Empty;
			foreach (var str in data) {
				// Int16 values print as 4 hex digits and Int32 as 8; other types use ToString.
				// Each item is followed by a space.
				if (typeof(T) == typeof(Int16)) {
					rtn += ((Int16)(object)str).ToString("X4")+" ";
				} else if(typeof(T) == typeof(Int32)) {
					rtn += ((Int32)(object)str).ToString("X8")+" ";
				} else {
					rtn += str+" ";
				}
			}
			Debug.Log ("ByteManagement:listput:"+rtn);
			return rtn;
		}

		/// <summary>
		/// Listput the specified data.
		/// </summary>
		/// <param name="data">Data byte array</param>
		public static string listput(byte[] data){
			string rtn = string.Empty;
			foreach (var b in data) {
				// Each byte becomes two uppercase hex digits with no separator.
				rtn += b.ToString("X2");
			}
			Debug.Log ("ByteManagement:listput:"+rtn);
			return rtn;
		}

		/// <summary>
		/// Binput the specified file and data.
		/// </summary>
		/// <param name="fname">filename.</param>
		/// <param name="data">Data.</param>
		public static void binput(string fname, byte[] data){
			string path = Application.persistentDataPath;
			Debug.Log("ByteManagement:binput:"+path+"/"+fname+".bin");
			// FileMode.Create replaces any existing file of that name under persistentDataPath.
			using(var bw1 = new BinaryWriter(File.Open(path+"/"+fname+".bin", FileMode.Create)))
			{
				bw1.Write(data);
				bw1.Flush();
				bw1.Close();
			}
		}

		#endregion
	}
}
