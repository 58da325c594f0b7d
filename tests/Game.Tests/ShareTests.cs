/*
 * Covers sharing: the share sheet and its copy button, the gift sheet and the offline refusal. It
 * also covers sharing the score card to QQ after an endless game and reading the card's QR code
 * back. The QR check decodes the saved screenshot with a small PNG reader written here, then ZXing
 * reads it and the result is compared with the address in the test server's config.json. Both
 * tests start from Play.NewDevice, and the QR test relies on the screenshot file that the shared
 * step sequence leaves in the device folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text.Json.Nodes;
using Xunit;
using ZXing;

namespace Game.Tests
{
    public class ShareTests
    {
        /// <summary>
        /// The ball touches the top frame and hoop of ring0 once before falling to the bottom
        /// border, which ends the round. The share button is pressed only after that, and QQ is
        /// chosen from the share sheet.
        /// </summary>
        private static readonly string[] EndlessGameThenShareScoreToQQ =
        {
            "wait 2", "click _btnClose", "click _btnStartGame", "wait 1", "tap", "contact ball ring0/frameTop",
            "contact ball ring0/hoop", "tap", "contact ball bottomBorder", "wait 3", "click _btnShare", "wait 0.5",
            "click _btnQQ", "wait 1", "show",
        };

        [Fact]
        public void ShareScreenShowsServerLinkCopiesItAndScoreShareClosesSheet()
        {
            string device = Play.NewDevice();
            // Going offline happens after the gift sheet is closed, so the last share attempt
            // meets the offline check instead of an open sheet.
            string[] screens = Play.Run(device, "wait 2", "click _btnClose", "click _btnShare", "wait 1", "show",
                "click _btnCopy", "show", "click _btnShare", "click _btnWeChat", "wait 1", "show", "offline on", "click _btnClose", "click _btnShare", "show").Split("state:");
            Assert.Contains("_url \"http://share.example/u/", screens[0]);
            Assert.Contains("_gainCoin \"0 / 30\"", screens[0]);
            Assert.Contains("_message \"复制成功\"", screens[1]);
            Assert.DoesNotContain("UIShare(Clone)", screens[2]);
            Assert.Contains("UIShareForGift(Clone)", screens[2]);
            Assert.Contains("当前没有网络连接，无法进行分享!", screens[3]);
            Assert.DoesNotContain("UIShareForGift", screens[3]);

            string shared = Play.Run(device, EndlessGameThenShareScoreToQQ);
            Assert.Contains("UIRestartGame(Clone)", shared);
            Assert.DoesNotContain("UIShare", shared);
            // The score card is saved to the device folder; the QR test reads this same file.
            Assert.True(File.Exists(Path.Combine(device, "onMobileSavedScreen.png")));
        }

        [Fact]
        public void CapturedCardQrCodeDecodesToConfiguredAddress()
        {
            string device = Play.NewDevice();
            Play.Run(device, EndlessGameThenShareScoreToQQ);

            // The game's Configs.QrCodeUrl is share_config.qr_code_url of the server's config reply.
            JsonNode config = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServerData", "config.json")));
            string qrCodeUrl = (string)config["platform_config"]["share_config"]["qr_code_url"];
            int width, height;
            byte[] rgba = ReadPng(Path.Combine(device, "onMobileSavedScreen.png"), out width, out height);
            BarcodeReaderGeneric reader = new BarcodeReaderGeneric();
            // TryHarder makes ZXing spend more effort, which helps when the code sits inside a
            // larger screenshot instead of filling the image.
            reader.Options.TryHarder = true;
            // The buffer is read as four bytes per pixel in RGBA order, matching the layout
            // ReadPng returns.
            Result result = reader.Decode(new RGBLuminanceSource(rgba, width, height, RGBLuminanceSource.BitmapFormat.RGBA32));
            Assert.NotNull(result);
            Assert.Equal(qrCodeUrl, result.Text);
        }

        /// <summary>The pixels of an 8-bit RGBA PNG, top row first.</summary>
        private static byte[] ReadPng(string path, out int width, out int height)
        {
            // Only IHDR and IDAT chunks are read. Every other chunk is stepped over.
            byte[] png = File.ReadAllBytes(path);
            MemoryStream idat = new MemoryStream();
            width = height = 0;
            // Parsing starts at 8 to skip the PNG signature. Each chunk is a 4-byte length, a
            // 4-byte type, the data and a 4-byte CRC.
            for (int at = 8; at < png.Length; )
            {
                int length = ReadInt(png, at);
                string type = System.Text.Encoding.ASCII.GetString(png, at + 4, 4);
                if (type == "IHDR")
                {
                    width = ReadInt(png, at + 8);
                    height = ReadInt(png, at + 12);
                    // Bit depth 8 and colour type 6 (RGBA) are required, because the filter maths
                    // below assumes 4 bytes per pixel.
                    Assert.Equal(new byte[] { 8, 6 }, new[] { png[at + 16], png[at + 17] });
                }
                else if (type == "IDAT")
                {
                    // Image data may be split over several IDAT chunks. They are joined in file
                    // order, since only the whole stream is one zlib stream.
                    idat.Write(png, at + 8, length);
                }
                // A chunk takes 12 bytes plus its data, so a 13-byte IHDR moves the cursor 25
                // bytes.
                at += 12 + length;
            }
            idat.Position = 0;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
            {
                z.CopyTo(raw);
            }
            // Each decompressed row is one filter byte followed by stride bytes. For width 2,
            // stride is 8 and row y starts at y * 9.
            byte[] data = raw.ToArray();
            int stride = width * 4;
            byte[] pixels = new byte[height * stride];
            for (int y = 0; y < height; y++)
            {
                // The filter byte picks an entry of predictor: 0 none, 1 left, 2 up, 3 average, 4
                // Paeth. A value above 4 indexes past the table and throws.
                byte filter = data[y * (stride + 1)];
                for (int x = 0; x < stride; x++)
                {
                    // Neighbours come from already reconstructed bytes, not raw data. Left means
                    // the same channel one pixel back (x - 4), and any neighbour outside the image
                    // counts as 0.
                    int left = x >= 4 ? pixels[y * stride + x - 4] : 0;
                    int up = y > 0 ? pixels[(y - 1) * stride + x] : 0;
                    int upLeft = x >= 4 && y > 0 ? pixels[(y - 1) * stride + x - 4] : 0;
                    int p = left + up - upLeft;
                    // Paeth picks whichever of left, up and upLeft lies closest to left + up -
                    // upLeft, and ties go in that order. For left 10, up 20 and upLeft 15, p is
                    // 15, so upLeft wins.
                    int paeth = Math.Abs(p - left) <= Math.Abs(p - up) && Math.Abs(p - left) <= Math.Abs(p - upLeft) ? left
                        : Math.Abs(p - up) <= Math.Abs(p - upLeft) ? up : upLeft;
                    int[] predictor = { 0, left, up, (left + up) / 2, paeth };
                    // The cast to byte keeps only the low 8 bits, which gives the modulo-256
                    // addition the filters rely on. For example, 200 + 100 stores 44.
                    pixels[y * stride + x] = (byte)(data[y * (stride + 1) + 1 + x] + predictor[filter]);
                }
            }
            return pixels;
        }

        private static int ReadInt(byte[] b, int at)
        {
            // PNG stores lengths and sizes big-endian, so the first byte is the most significant.
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }
    }
}
