// Stand-in for the maker's theme library (C1.Win.C1Themes and C1.Win.C1Themes.Shared), which no
// package registry serves: the types that the theme reader and the bullet graph name.
using System;

namespace C1.Win.C1Themes
{
    /// <summary>
    /// The theme format versions this library reads.
    /// </summary>
    internal static class ThemeFormatVersion
    {
        /// <summary>
        /// The minimal format version: the format part of <see cref="ControlThemeVersion.Min"/>.
        /// </summary>
        public static readonly Version Min = new Version(ControlThemeVersion.Min.Split(' ')[0]);
    }

    /// <summary>
    /// The kind of brush a theme gives for a background.
    /// </summary>
    public enum BackgndType
    {
        /// <summary>No background.</summary>
        None,
        /// <summary>A solid colour.</summary>
        Solid,
        /// <summary>A gradient.</summary>
        Gradient
    }
}

namespace C1.Win.C1Themes.Shared
{
    /// <summary>
    /// A control that a theme can be applied to.
    /// </summary>
    public interface IC1ThemeControl
    {
        /// <summary>
        /// Applies <paramref name="newTheme"/>, or removes the theme when it is null.
        /// </summary>
        void ThemeChanged(object newTheme);
    }

    /// <summary>
    /// Alignment of a themed element.
    /// </summary>
    public enum Alignment
    {
        /// <summary>Not set.</summary>
        NotSet,
        /// <summary>Near.</summary>
        Near,
        /// <summary>Center.</summary>
        Center,
        /// <summary>Far.</summary>
        Far
    }

    /// <summary>
    /// Alignment of a themed image.
    /// </summary>
    public enum ImageAlignment
    {
        /// <summary>Left top.</summary>
        LeftTop,
        /// <summary>Center.</summary>
        Center,
        /// <summary>Right bottom.</summary>
        RightBottom
    }

    /// <summary>
    /// Scaling of a themed image.
    /// </summary>
    public enum ImageScaling
    {
        /// <summary>Clip.</summary>
        Clip,
        /// <summary>Stretch.</summary>
        Stretch,
        /// <summary>Scale keeping proportions.</summary>
        Scale
    }
}
