/*
 * Renders Code128 barcodes as images with Spire.Barcode, and loads DLLs embedded as manifest
 * resources when the runtime asks for an assembly it cannot find. Barcode wraps one
 * BarcodeSettings object, set up in its constructor, that its properties read and write directly.
 * GenerateImage derives the module width from MaxWidth, sets margins from it and builds a new
 * generator on each call. The stream and byte-array methods both encode that image as PNG.
 * ResolveEmbeddedDlls runs from BarcodeClass's constructor and can also be called on its own.
 */
using Spire.Barcode;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;

namespace TalvaTo
{
    public class BarcodeClass
    {

        private BarCodeGenerator _bcGenerator;

        public BarcodeClass()
        {

            ResolveEmbeddedDlls(Assembly.GetExecutingAssembly());
        }

        public static void ResolveEmbeddedDlls(Assembly assembly)
        {
            // Only resource names ending in ".dll" are picked up, in any letter case.
            foreach (var DllName in assembly.GetManifestResourceNames().Where(X => Path.GetExtension(X).Equals(".dll", StringComparison.CurrentCultureIgnoreCase)))
            {
                Console.WriteLine(DllName);
                // One handler is added per embedded DLL and each one answers only resolve requests
                // whose name matches its own DLL; each constructor call
                // adds another set.
                AppDomain.CurrentDomain.AssemblyResolve += (object sender, ResolveEventArgs args) =>
                {
                    if (!Misc.NamesAssembly(DllName, args))
                        return null;
                    Console.WriteLine("Resolving assemby {0}...", DllName);
                    // The whole resource is read into memory and loaded from bytes, so the
                    // embedded DLL needs no file on disk.
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DllName))
                    {
                        byte[] assemblyData = new byte[stream.Length];
                        stream.Read(assemblyData, 0, assemblyData.Length);
                        Console.WriteLine("Done.");
                        return Assembly.Load(assemblyData);
                    }
                };
            }
        }

        public enum BarcodeType
        {
            Code128 = 0
        }

        public class Barcode
        {
            private BarcodeSettings _BcSettings;

            public BarcodeType Type
            {
                get
                {
                    // The Spire type is mapped by its name. If that name has no match here, Result
                    // keeps the default 0, which is Code128.
                    Enum.TryParse(_BcSettings.Type.ToString(), true, out BarcodeType Result);
                    return Result;
                }
                set
                {
                    Enum.TryParse(value.ToString(), true, out BarCodeType Result);
                    _BcSettings.Type = Result;
                }
            }

            public string Data { get => _BcSettings.Data; set => _BcSettings.Data = value; }

            /// <summary>
            /// The cast drops any fraction of BarHeight.
            /// </summary>
            public int Height { get => (int)(_BcSettings.BarHeight); set => _BcSettings.BarHeight = value; }
            public int MaxWidth { get; set; }

            public int BarWidth { get; set; }


            public Barcode(string BarcodeData)
            {
                // These values stay in place for every later GenerateImage call. Only X and the
                // left and right margins change there.
                _BcSettings = new BarcodeSettings
                {
                    ShowText = false,
                    Unit = GraphicsUnit.Pixel,
                    BorderWidth = 0,
                    TopMargin = 0,
                    BottomMargin = 0,
                    ResolutionType = ResolutionType.UseDpi,
                    DpiX = 200, DpiY = 200,
                    X = 2F,
                    ImageWidth = 0,
                    WideNarrowRatio = 10
                };
                Type = BarcodeType.Code128;
                Data = BarcodeData;
            }

            public Image GenerateImage()
            {
                // When MaxWidth is 0 or less, X keeps its current value: 2 from the constructor,
                // or whatever an earlier call set.
                if (MaxWidth > 0)
                {
                    var Numbers = Data.Count(Char.IsDigit);
                    var Characters = Data.Length - Numbers;
                    var MinWidth = 11F * (Characters + Numbers / 2F + 3.5F) + 20F; //Minimal Breite für 200dpi bei x=1
                    // MaxWidth is an int, but dividing it by the float MinWidth keeps the
                    // fraction. For Data "AB1234": Numbers 4, Characters 2, MinWidth =
                    // 11*(2+2+3.5)+20 = 102.5. With MaxWidth 400, X = 400/102.5 ≈ 3.9, which stays
                    // inside the 1 to 5 range.
                    _BcSettings.X = Math.Max(1, MaxWidth / MinWidth);                   //bei MaxWidth < MinWidth: minimale Breite mit x=1.
                    _BcSettings.X = Math.Min(_BcSettings.X, 5);
                    Console.WriteLine("{0}: {1}", "MinWidth", MinWidth);

                }
                // Each margin is ten modules wide, so it grows with X. In the example above, X ≈
                // 3.9 gives about 39 pixels on each side.
                _BcSettings.LeftMargin = _BcSettings.X * 10;
                _BcSettings.RightMargin = _BcSettings.X * 10;
                var BcGenarator = new BarCodeGenerator(_BcSettings);
                var Result = BcGenarator.GenerateImage();
                Console.WriteLine("{0}/{1}: {2}/{3}", "Width", "X", Result.Width, _BcSettings.X);
                return Result;
            }

            public Stream GenerateImageStream()
            {
                var Image = GenerateImage();
                MemoryStream ms = new MemoryStream();
                Image.Save(ms, ImageFormat.Png);
                // The stream is rewound so the caller can read the PNG from its start. The caller
                // then owns the stream.
                ms.Position = 0;
                return ms;
            }

            public byte[] GenerateImageData()
            {
                var Image = GenerateImage();
                using (var ms = new MemoryStream())
                {
                    Image.Save(ms, ImageFormat.Png);
                    return ms.ToArray();
                }
            }

        }


    }


}
