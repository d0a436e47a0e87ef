// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.Direct3D and its D3DX part): only the types
// and members that src/ calls, written from those callers. Not Microsoft's code and not a renderer:
// the device keeps a GDI+ back buffer the size of the window, sprites and text are painted into it,
// and Present shows it on the form.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
    /// <summary>
    /// Most members here keep what they are given and act on it only as far as drawing into one
    /// window-sized bitmap needs.
    /// </summary>
    public enum DeviceType { Hardware = 1, Reference = 2 }
    [Flags] public enum CreateFlags { SoftwareVertexProcessing = 0x20, HardwareVertexProcessing = 0x40 }
    public enum Format { Unknown = 0 }
    public enum DepthFormat { D16 = 80, D24S8 = 75, D24X4S4 = 79 }
    [Flags] public enum Usage { None = 0, DepthStencil = 2 }
    public enum ResourceType { Surface = 1 }
    public enum Pool { Managed = 1 }
    [Flags] public enum Filter { None = 1, Linear = 3 }
    public enum SwapEffect { Discard = 1 }
    public enum MultiSampleType { None = 0 }
    public enum PresentInterval { Default = 0 }
    [Flags] public enum PresentFlag { None = 0 }
    [Flags] public enum ClearFlags { Target = 1, ZBuffer = 2 }
    [Flags] public enum SpriteFlags { AlphaBlend = 16 }
    public enum Blend { DestinationAlpha = 7 }
    public enum FogMode { Linear = 3 }
    public enum TextureOperation { Modulate = 4 }
    public enum TextureArgument { TextureColor = 2, TFactor = 3 }
    public enum FontQuality { ClearTypeNatural = 6 }

    public class Direct3DXException : DirectXException
    {
        public Direct3DXException(string message) : base(message) { }
    }

    public struct DisplayMode
    {
        public int Width;
        public int Height;
        public int RefreshRate;
        public Format Format;
    }

    public class AdapterInformation
    {
        public int Adapter;
        public DisplayMode CurrentDisplayMode
        {
            get
            {
                Rectangle r = Screen.PrimaryScreen.Bounds;
                // The refresh rate is fixed at 60 and the format left Unknown whatever the screen
                // runs at, where Direct3D reports the adapter's actual mode.
                return new DisplayMode { Width = r.Width, Height = r.Height, RefreshRate = 60, Format = Format.Unknown };
            }
        }
        public DisplayMode[] SupportedDisplayModes { get { return new[] { CurrentDisplayMode }; } }
    }

    public class AdapterListCollection
    {
        private readonly AdapterInformation only = new AdapterInformation();
        public AdapterInformation Default { get { return only; } }
        /// <summary>
        /// Every index gives the same adapter, unlike Direct3D, where each index is a separate
        /// adapter.
        /// </summary>
        public AdapterInformation this[int i] { get { return only; } }
    }

    public static class Manager
    {
        public static readonly AdapterListCollection Adapters = new AdapterListCollection();

        /// <summary>GDI+ has no depth buffer, so any depth format is as good as another.</summary>
        public static bool CheckDeviceFormat(int adapter, DeviceType type, Format adapterFormat, Usage usage,
            ResourceType resourceType, DepthFormat checkFormat)
        {
            return true;
        }
    }

    public class PresentParameters
    {
        public bool Windowed;
        public bool EnableAutoDepthStencil;
        public DepthFormat AutoDepthStencilFormat;
        public SwapEffect SwapEffect;
        public int BackBufferWidth;
        public int BackBufferHeight;
        public Format BackBufferFormat;
        public int FullScreenRefreshRateInHz;
        public Control DeviceWindow;
        public IntPtr DeviceWindowHandle;
        public int BackBufferCount;
        public MultiSampleType MultiSample;
        public int MultiSampleQuality;
        public PresentInterval PresentationInterval;
        public bool ForceNoMultiThreadedFlag;
        public PresentFlag PresentFlag;
    }

    /// <summary>Render states are kept and not applied: GDI+ always alpha-blends.</summary>
    public class RenderStateManager
    {
        public bool AlphaBlendEnable, PointSpriteEnable, PointScaleEnable, FogEnable;
        public Blend SourceBlend, DestinationBlend;
        public float PointSize, PointScaleA, PointScaleB, PointScaleC, FogStart, FogEnd, FogDensity;
        public Color FogColor;
        public FogMode FogTableMode, FogVertexMode;
    }

    public class TextureStage
    {
        public TextureOperation AlphaOperation;
        public TextureArgument AlphaArgument1, AlphaArgument2;
    }

    public class TextureStateManager
    {
        private readonly TextureStage[] stages = { new TextureStage(), new TextureStage() };
        public TextureStage this[int i] { get { return stages[i]; } }
    }

    public class Device
    {
        private readonly Control window;
        internal readonly Bitmap BackBuffer;
        internal readonly Graphics Canvas;
        public readonly RenderStateManager RenderState = new RenderStateManager();
        public readonly TextureStateManager TextureState = new TextureStateManager();

        /// <summary>
        /// The adapter, device type and creation flags are ignored, where Direct3D checks them and
        /// throws on a device it cannot create.
        /// </summary>
        public Device(int adapter, DeviceType type, Control window, CreateFlags flags, PresentParameters parameters)
        {
            this.window = window;
            Size size = parameters.Windowed ? window.ClientSize
                : new Size(parameters.BackBufferWidth, parameters.BackBufferHeight);
            BackBuffer = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height), PixelFormat.Format32bppArgb);
            Canvas = Graphics.FromImage(BackBuffer);
        }

        public void Clear(ClearFlags flags, Color color, float z, int stencil)
        {
            // Only the target is cleared; z and stencil are ignored, as there is no depth buffer.
            if ((flags & ClearFlags.Target) != 0) Canvas.Clear(color);
        }

        /// <summary>
        /// Both are empty here, where Direct3D needs all drawing to fall between them.
        /// </summary>
        public void BeginScene() { }
        public void EndScene() { }

        /// <summary>As a windowed swap chain does, stretches the back buffer over the client area.</summary>
        public void Present()
        {
            if (!window.IsHandleCreated || !window.Visible) return;
            using (Graphics g = window.CreateGraphics())
            {
                g.InterpolationMode = InterpolationMode.NearestNeighbor;
                g.DrawImage(BackBuffer, window.ClientRectangle);
            }
        }
    }

    public class Texture
    {
        internal readonly Bitmap Image;

        internal Texture(Bitmap image) { Image = image; }

        /// <summary>Nothing here releases a texture.</summary>
        public bool Disposed { get { return false; } }

        public static Texture FromBitmap(Device device, Bitmap image, Usage usage, Pool pool)
        {
            return new Texture(new Bitmap(image));
        }
    }

    public static class TextureLoader
    {
        /// <summary>
        /// Width and height 0 round the surface up to a power of two; with Filter.None the picture
        /// is not rescaled but padded with transparent black. Pixels of colorKey become transparent.
        /// </summary>
        public static Texture FromStream(Device device, Stream stream, int width, int height, int mipLevels,
            Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
        {
            using (Bitmap source = new Bitmap(stream))
            {
                Bitmap image = new Bitmap(width > 0 ? width : PowerOfTwo(source.Width),
                    height > 0 ? height : PowerOfTwo(source.Height), PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.Clear(Color.Transparent);
                    // The picture is always drawn at its own size whatever the filter, where D3DX
                    // stretches it to the surface for any filter but None.
                    g.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height));
                }
                if (colorKey != 0) MakeTransparent(image, colorKey);
                return new Texture(image);
            }
        }

        private static int PowerOfTwo(int n)
        {
            int p = 1;
            while (p < n) p <<= 1;
            return p;
        }

        private static void MakeTransparent(Bitmap image, int colorKey)
        {
            Rectangle all = new Rectangle(0, 0, image.Width, image.Height);
            BitmapData data = image.LockBits(all, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            int[] pixels = new int[data.Stride / 4 * image.Height];
            System.Runtime.InteropServices.Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            for (int i = 0; i < pixels.Length; i++)
                if (pixels[i] == colorKey) pixels[i] = 0;
            System.Runtime.InteropServices.Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            image.UnlockBits(data);
        }
    }

    public class Sprite
    {
        private readonly Device device;
        public Matrix Transform = Matrix.Identity;

        public Sprite(Device device) { this.device = device; }

        /// <summary>
        /// Flags are ignored and nothing is batched: each Draw2D paints at once, where Direct3D
        /// draws the batch at End.
        /// </summary>
        public void Begin(SpriteFlags flags) { }
        public void End() { }

        /// <summary>
        /// Paints srcRect (empty: the whole texture) stretched to size (empty: its own size), turned by
        /// angle radians about center, a point in source pixels that is scaled with the sprite and
        /// lands on position. The colour tints the texture.
        /// </summary>
        public void Draw2D(Texture texture, Rectangle srcRect, SizeF size, PointF center, float angle,
            PointF position, Color color)
        {
            Rectangle src = srcRect.IsEmpty ? new Rectangle(Point.Empty, texture.Image.Size) : srcRect;
            float sx = size.IsEmpty ? 1f : size.Width / src.Width;
            float sy = size.IsEmpty ? 1f : size.Height / src.Height;
            if (src.Width == 0 || src.Height == 0 || sx == 0 || sy == 0) return; // nothing to paint, as in Direct3D
            Graphics g = device.Canvas;
            GraphicsState state = g.Save();
            g.TranslateTransform(position.X, position.Y);
            g.RotateTransform(angle * 180f / (float)Math.PI);
            g.ScaleTransform(sx, sy);
            g.TranslateTransform(-center.X, -center.Y);
            Paint(texture, src, new RectangleF(0, 0, src.Width, src.Height), color);
            g.Restore(state);
        }

        /// <summary>Paints srcRect stretched to size with its top-left corner at position.</summary>
        public void Draw2D(Texture texture, Rectangle srcRect, SizeF size, PointF position, Color color)
        {
            Draw2D(texture, srcRect, size, PointF.Empty, 0f, position, color);
        }

        public void Draw2D(Texture texture, Rectangle srcRect, SizeF size, PointF position, int color)
        {
            Draw2D(texture, srcRect, size, position, Color.FromArgb(color));
        }

        public void Draw2D(Texture texture, PointF center, float angle, PointF position, Color color)
        {
            Draw2D(texture, Rectangle.Empty, SizeF.Empty, center, angle, position, color);
        }

        private void Paint(Texture texture, Rectangle src, RectangleF dest, Color color)
        {
            if (color.ToArgb() == -1)
            {
                device.Canvas.DrawImage(texture.Image, dest, src, GraphicsUnit.Pixel);
                return;
            }
            ColorMatrix tint = new ColorMatrix();
            tint.Matrix00 = color.R / 255f;
            tint.Matrix11 = color.G / 255f;
            tint.Matrix22 = color.B / 255f;
            tint.Matrix33 = color.A / 255f;
            // The tint is applied to a copy of the source area only: a tinted draw of the whole
            // texture costs milliseconds on GDI+, too slow for scenes of many small sprites.
            using (Bitmap part = new Bitmap(src.Width, src.Height, PixelFormat.Format32bppArgb))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                using (Graphics g = Graphics.FromImage(part))
                    g.DrawImage(texture.Image, new Rectangle(0, 0, src.Width, src.Height), src, GraphicsUnit.Pixel);
                attributes.SetColorMatrix(tint);
                device.Canvas.DrawImage(part, Rectangle.Round(dest), 0, 0, src.Width, src.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        internal Device Device { get { return device; } }
    }

    public class FontDescription
    {
        public int Width;
        public int Height;
        public string FaceName;
        public FontQuality Quality;
    }

    public class Font
    {
        private readonly System.Drawing.Font font;

        public Font(Device device, FontDescription description)
        {
            // The description's Width and Quality are ignored here, unlike D3DX, which uses them.
            font = new System.Drawing.Font(description.FaceName, description.Height, GraphicsUnit.Pixel);
        }

        public int DrawText(Sprite sprite, string text, Point position, Color color)
        {
            using (SolidBrush brush = new SolidBrush(color))
                sprite.Device.Canvas.DrawString(text, font, brush, position);
            // Returns one line's height whatever the text, where D3DX returns the height of the
            // drawn text.
            return font.Height;
        }
    }
}
