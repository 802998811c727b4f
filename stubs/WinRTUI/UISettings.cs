// Compile-only stand-in for the WinRT UISettings, UIColorType and Color the WPF apps read to pick
// their theme; it never runs here. It answers the colours of a light Windows theme.
namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.UI
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };

        public static bool operator ==(Color left, Color right) => left.Equals(right);
        public static bool operator !=(Color left, Color right) => !left.Equals(right);
        public override bool Equals(object obj) => obj is Color other && A == other.A && R == other.R && G == other.G && B == other.B;
        public override int GetHashCode() => (A << 24) | (R << 16) | (G << 8) | B;
    }
}

namespace Windows.UI.ViewManagement
{
    public enum UIColorType
    {
        Background,
        Foreground
    }

    public class UISettings
    {
        public event Windows.Foundation.TypedEventHandler<UISettings, object> ColorValuesChanged;

        public Windows.UI.Color GetColorValue(UIColorType desiredColor)
        {
            return desiredColor == UIColorType.Background
                ? Windows.UI.Color.FromArgb(255, 255, 255, 255)
                : Windows.UI.Color.FromArgb(255, 0, 0, 0);
        }
    }
}
