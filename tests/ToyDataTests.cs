/*
 * Checks the byte-level helpers on their own, with no scene or toy. The checks cover parsing a
 * stored visit image into a user, refusing a short image, the header, length and checksum each
 * built frame carries, the palette image inside a return frame, base64url conversion, and the
 * child gene and sex picks.
 */
using System;
using PelroRex.Lib.Model;
using PelroRex.Lib.Utils;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ToyDataTests : Fixture
    {
        /// <summary>
        /// Loads the bytes of the "visit_hutago1" text asset afresh on each call.
        /// </summary>
        static byte[] Image() { return ((TextAsset)Resources.Load("visit_hutago1")).bytes; }

        [Fact]
        public void VisitImageFillsTheUser()
        {
            ToyUserJson json = ByteManagement.GetToyUserJson(ByteManagement.Bin2Base64url(Image()));
            User user = new User(1);
            user.utype = UserType.MIX2;
            user.init(json);

            Assert.Equal("たまご", user.nickname);
            Assert.Equal(20, user.chara1.id);
            Assert.Equal("あい", user.chara1.cname);
            Assert.Equal(new[] { 20, 20, 20, 20 }, user.chara1.parts);
            Assert.Equal(new[] { 1, 2, 3 }, user.chara1.colors);
            Assert.Equal(30, user.chara1.version);
            Assert.Equal(1, user.chara1.sex);
            Assert.Equal(4, user.chara1.grow);
            Assert.True(user.chara1.twins);
            Assert.Equal(21, user.chara2.id);
            Assert.Equal("うえ", user.chara2.cname);
            Assert.Equal(new[] { 4, 5, 6 }, user.chara2.colors);
            Assert.Equal(3, user.pet.id);
            Assert.Equal(new[] { 2 }, user.pet.colors);
            Assert.Equal(Image(), user.binVisit);
            Assert.Equal(0x1234, json.random1);
            Assert.Equal(0x5678, json.random3);
        }

        [Fact]
        public void NoTwinsNoPetLeavesThemOut()
        {
            byte[] data = Image();
            // Zeroing offset 131 is expected to drop the second character, and zeroing offset 300
            // the pet.
            data[131] = 0;
            data[300] = 0;
            User user = new User(1);
            user.init(ByteManagement.GetToyUserJson(data));
            Assert.Null(user.chara2);
            Assert.Null(user.pet);
        }

        [Fact]
        public void ShortImageIsRefused()
        {
            // A 256-byte image must throw, and xUnit's Throws accepts exactly Exception, not a
            // subclass.
            Assert.Throws<Exception>(() => ByteManagement.GetToyUserJson(ByteManagement.Bin2Base64url(new byte[256])));
        }

        /// <summary>
        /// Every frame starts with ASCII "TAMAGO", holds the op at 76 and the command at 94, and
        /// carries its own total length as a 32-bit value at 72.
        /// </summary>
        static void AssertFrame(byte[] data, int op, int command)
        {
            Assert.Equal("TAMAGO", System.Text.Encoding.ASCII.GetString(data, 0, 6));
            Assert.Equal(op, data[76]);
            Assert.Equal(command, data[94]);
            Assert.Equal((uint)data.Length, BitConverter.ToUInt32(data, 72));
            byte[] body = (byte[])data.Clone();
            // The checksum in the last two bytes is recomputed over a copy with those two bytes
            // cleared, so the stored value must equal the sum taken with that field at zero.
            body[data.Length - 2] = body[data.Length - 1] = 0;
            Assert.Equal(ByteManagement.GetCheckSum(body), BitConverter.ToUInt16(data, data.Length - 2));
        }

        [Fact]
        public void FramesCarryHeaderLengthAndChecksum()
        {
            AssertFrame(ByteManagement.GetVisitStartBytes(), 0x14, 0);
            AssertFrame(ByteManagement.GetVisitBytes(), 0x14, 52);
            AssertFrame(ByteManagement.GetBackStartBytes(), 0x15, 0);
            // With no avatar, the first argument comes back as a 32-bit value at offset 188.
            byte[] back = ByteManagement.GetBackBytes(2, null);
            AssertFrame(back, 0x15, 54);
            Assert.Equal(3, back[187]);
            Assert.Equal(2, BitConverter.ToInt32(back, 188));

            byte[] propose = ByteManagement.GetProposeStartBytes(1, 2);
            AssertFrame(propose, 0x16, 0);
            Assert.Equal(1, propose[136]);
            Assert.Equal(2, propose[137]);
        }

        [Fact]
        public void AvatarGoesHomeAsPaletteImage()
        {
            Texture2D avt = new Texture2D(4, 2);
            Color[] px = new Color[8];
            for (int i = 0; i < 8; i++) { px[i] = i % 2 == 0 ? Color.white : Color.red; }
            avt.SetPixels(px);
            byte[] back = ByteManagement.GetBackBytes(0, avt);
            AssertFrame(back, 0x15, 54);
            // The value at 216 is 256, the base the image is read from, and its data starts 12
            // bytes past that base.
            Assert.Equal(256, BitConverter.ToInt32(back, 216));
            Assert.Equal(3, BitConverter.ToInt32(back, 256));
            int image = 256 + 12;
            // The header bytes match the 4x2 texture. The two colours follow at +6 and +8 as
            // big-endian 16-bit values, white first.
            Assert.Equal(4, back[image]);
            Assert.Equal(2, back[image + 1]);
            Assert.Equal(2, back[image + 2]);
            Assert.Equal(0xFFFF, (back[image + 6] << 8) | back[image + 7]);
            Assert.Equal(0xF800, (back[image + 8] << 8) | back[image + 9]);
        }

        [Fact]
        public void Base64urlRoundTrip()
        {
            // In standard Base64 these three bytes give "+/8B", so both characters that base64url
            // replaces appear and the round trip must still restore them.
            byte[] data = { 0xFB, 0xFF, 0x01 };
            string s = ByteManagement.Bin2Base64url(data);
            Assert.DoesNotContain("+", s);
            Assert.DoesNotContain("/", s);
            Assert.DoesNotContain("=", s);
            Assert.Equal(data, ByteManagement.Base64url2Bin(s));
            Assert.Equal("た", ByteManagement.GetTamagoMoji(ByteManagement.Bin2Base64url(new byte[] { 0x04, 0x10 })));
        }

        [Fact]
        public void ChildGeneAndSex()
        {
            int[] gene = new int[8];
            // Pattern 1 is fixed: it returns row 0 and fills the same gene on each call.
            Assert.Equal(0, GeneManagement.getChildGene(1, ref gene));
            int[] again = new int[8];
            GeneManagement.getChildGene(1, ref again);
            Assert.Equal(gene, again);

            // Pattern 0 draws from UnityEngine.Random, so the seed is fixed first.
            UnityEngine.Random.InitState(7);
            int row = GeneManagement.getChildGene(0, ref gene);
            Assert.InRange(row, 0, 3);
            int boys = 0;
            // Sex 0 is expected in 620 to 760 of 1000 draws, a band rather than an exact count.
            for (int i = 0; i < 1000; i++) { boys += GeneManagement.getChildSex(1) == 0 ? 1 : 0; }
            Assert.InRange(boys, 620, 760);
            Assert.All(new[] { 0, 5 }, s => Assert.InRange((int)GeneManagement.getChildSex(s), 0, 1));
        }
    }
}
