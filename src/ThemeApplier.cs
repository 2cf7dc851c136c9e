/*
 * Reads values from a theme object of any type through reflection. The constructor looks up each
 * theme method once, by name and exact parameter types, public or not, and keeps the MethodInfo
 * handles in fields. Each getter then invokes the matching handle with a path string and casts the
 * result. Most two-argument overloads first ask HasValue and return the caller's default when the
 * path holds nothing, so a style can pass its current value as the fallback. FormatVersion is read
 * once from a static property, with a fixed minimum when the theme type lacks one.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;

using System.Windows.Forms;
using C1.Win.C1Themes;

/// <summary>
/// Helper class to apply themes.
/// This class shold not be made visible to customer.
/// </summary>
internal class ThemeApplier
{
    /// <summary>
    /// A lookup that finds no matching method leaves its field null. ApplyThemeToObject,
    /// ApplyThemeToControlTree and GetBackgroundBrush test for that and fall back to false, nothing
    /// or the default.
    /// </summary>
    public ThemeApplier(object theme)
    {
        _themeObj = theme;
        Type t = _themeObj.GetType();

        // _paramTypeS holds exactly one string type, so these lookups match only overloads that
        // take a single string path.
        _hasValue = t.GetMethod("HasValue",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);

        _getBool = t.GetMethod("GetBool",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);

        _getInt = t.GetMethod("GetInt",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);

        _getDouble = t.GetMethod("GetDouble",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);

        _getColor = t.GetMethod("GetColor",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);

        _getFont = t.GetMethod("GetFont",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);

        // Both font handles need the (string, Font) signature and differ only by method name. The
        // one-string GetFont lookup above cannot match them.
        _getFontWithMergedDefault = t.GetMethod("GetMergedFont",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new System.Type[2] { typeof(string), typeof(Font) }, null);

        _getFontWithDefault = t.GetMethod("GetFont",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new System.Type[2] { typeof(string), typeof(Font) }, null);

        _getImage = t.GetMethod("GetImage",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);

        _getC1Icon = t.GetMethod("GetC1Icon",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);

        _getEnumStr = t.GetMethod("GetEnumStr",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);

        _getBlend = t.GetMethod("GetBlend",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);

        _getColorBlend = t.GetMethod("GetColorBlend",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);

        _getStr = t.GetMethod("GetString",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);

        _getPt = t.GetMethod("GetPoint",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);

        _getBackgroundBrushStr = t.GetMethod("GetBackgroundBrushStr",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);

        // These two lookups take an object, or a Control plus a Predicate, instead of a path.
        _applyThemeToObj = t.GetMethod("ApplyThemeToObject",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new System.Type[1] { typeof(object) }, null);

        _applyThemeToControlTree = t.GetMethod("ApplyThemeToControlTree",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new System.Type[2] { typeof(Control), typeof(Predicate<Control>) }, null);

        _isEmpty = t.GetMethod("IsEmpty",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);

        _isTreeEmpty = t.GetMethod("IsTreeEmpty",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new System.Type[1] { typeof(string) }, null);

        _getThickness = t.GetMethod("GetThickness",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);

        _getCorners = t.GetMethod("GetCorners",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);

        _isHidden = t.GetMethod("IsHidden",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, _paramTypeS, null);


        // Static with Public finds only a public static FormatVersion. It is read with a null
        // target and cached for the life of this instance.
        PropertyInfo pi = t.GetProperty( "FormatVersion", BindingFlags.Static | BindingFlags.Public );
        if( pi != null )
        {
            _formatVersion = (Version)pi.GetValue( null, null );
        }
        else
        {
            // Without that property the version falls back to ThemeFormatVersion.Min.
            _formatVersion = ThemeFormatVersion.Min;
        }
    }

    public bool IsEmpty( string path )
    {
        // Single-argument getters pass the path straight to the theme and cast the result. A null
        // result makes value-type casts such as this bool cast throw.
        object ret = _isEmpty.Invoke(_themeObj, new object[]{ path });
        return (bool)ret;
    }

    public bool IsTreeEmpty( string path )
    {
        object ret = _isTreeEmpty.Invoke(_themeObj, new object[]{ path });
        return (bool)ret;
    }

    public bool HasValue( string path)
    {
        object ret = _hasValue.Invoke(_themeObj, new object[]{ path });
        return (bool)ret;
    }

    public object GetCorners( string path )
    {
        return _getCorners.Invoke(_themeObj, new object[]{ path });
    }

    public object GetCorners( string path, object defaultValue )
    {
        // HasValue is checked first, so the theme's getter runs only for paths that hold a value;
        // otherwise defaultValue comes back unchanged.
        if(HasValue( path ))
        {
            return _getCorners.Invoke(_themeObj, new object[]{ path });
        }

        return defaultValue;
    }

    public System.Windows.Forms.Padding GetThickness( string path )
    {
        object ret = _getThickness.Invoke(_themeObj, new object[]{ path });
        return (System.Windows.Forms.Padding)ret;
    }

    public System.Windows.Forms.Padding GetThickness(string path, System.Windows.Forms.Padding defaultValue)
    {
        if (HasValue(path))
        {
            object ret = _getThickness.Invoke(_themeObj, new object[] { path });
            return (System.Windows.Forms.Padding)ret;
        }

        return defaultValue;
    }

    public bool GetBool(string path)
    {
        object ret = _getBool.Invoke(_themeObj, new object[]{ path });
        return (bool)ret;
    }

    public bool GetBool(string path, bool defaultValue)
    {
        if (HasValue(path))
        {
            return GetBool(path);
        }

        return defaultValue;
    }

    public int GetInt(string path)
    {
        object ret = _getInt.Invoke(_themeObj, new object[]{ path });
        return (int)ret;
    }

    public int GetInt( string path, int defaultValue )
    {
        if( HasValue( path ) )
        {
            return GetInt( path );
        }

        return defaultValue;
    }

    public double GetDouble(string path)
    {
        object ret = _getDouble.Invoke(_themeObj, new object[]{ path });
        return (double)ret;
    }

    /// <summary>
    /// For example, a style with Width 40 and no value at its Width path gets 40 back and keeps its
    /// width.
    /// </summary>
    public double GetDouble( string path, double defaultValue )
    {
        if( HasValue( path ) )
        {
            return GetDouble( path );
        }

        return defaultValue;
    }

    public Color GetColor(string path)
    {
        object ret = _getColor.Invoke(_themeObj, new object[]{ path });
        return (Color)ret;
    }

    public Color GetColor( string path, Color defaultValue )
    {
        if( HasValue( path ) )
        {
            return GetColor( path );
        }

        return defaultValue;
    }

    /// <summary>
    /// Treats a stored Color.Transparent or Color.Empty like a missing value and returns
    /// defaultValue. Color equality also compares known-color identity, so a transparent color
    /// built from ARGB values does not match Color.Transparent here.
    /// </summary>
    public Color GetColorNE(string path, Color defaultValue)
    {
        if (HasValue(path))
        {
            Color c = GetColor(path);

            if (c == Color.Transparent || c == Color.Empty)
                return defaultValue;
            return c;
        }

        return defaultValue;
    }

    public string GetEnumStr(string path)
    {
        object ret = _getEnumStr.Invoke(_themeObj, new object[]{ path });
        return (string)ret;
    }

    public string GetEnumStr( string path, string defaultValue )
    {
        if( HasValue( path ) )
        {
            return GetEnumStr( path );
        }

        return defaultValue;
    }

    /// <summary>
    /// Reads the member name string and parses it with Enum.Parse. A theme string of Solid for
    /// CynoLioBorderStyle yields CynoLioBorderStyle.Solid. Any failure inside the try returns
    /// defaultValue instead: a null or unknown name, a T that is not an enum, or a failing
    /// invocation.
    /// </summary>
    public T GetEnumValue<T>(string path, T defaultValue)
    {
        if (!HasValue(path))
        {
            return defaultValue;
        }

        try
        {
            string s = (string)_getEnumStr.Invoke(_themeObj, new object[] { path });
            return (T)Enum.Parse(typeof(T), s);
        }
        catch
        {
            return defaultValue;
        }
    }

    public Font GetFont(string path)
    {
        object ret = _getFont.Invoke(_themeObj, new object[]{ path });
        return (Font)ret;
    }

    /// <summary>
    /// Unlike most defaulted overloads, this one does not consult HasValue. It passes defaultValue
    /// to the theme's own (string, Font) GetFont, which chooses the fallback.
    /// </summary>
    public Font GetFont(string path, Font defaultValue)
    {
        object ret = _getFontWithDefault.Invoke(_themeObj, new object[] { path, defaultValue });
        return (Font)ret;
    }

    public Font GetMergedFont(string path, Font defaultValue)
    {
        // Delegates to the theme's GetMergedFont with the default font; the merging itself happens
        // in the theme object.
        object ret = _getFontWithMergedDefault.Invoke(_themeObj, new object[] { path, defaultValue });
        return (Font)ret;
    }

    public Image GetImage(string path)
    {
        object ret = _getImage.Invoke(_themeObj, new object[]{ path });
        return (Image)ret;
    }

    public Image GetImage( string path, Image defaultValue )
    {
        if( HasValue( path ) )
        {
            return GetImage( path );
        }

        return defaultValue;
    }

    public object GetC1Icon( string path )
    {
        // The icon is returned as object, uncast, so callers decide its type.
        object ret = _getC1Icon.Invoke(_themeObj, new object[]{ path });
        return ret;
    }

    public object GetC1Icon( string path, object defaultValue )
    {
        if( HasValue( path ) )
        {
            return GetC1Icon( path );
        }

        return defaultValue;
    }

    public Blend GetBlend(string path)
    {
        object ret = this._getBlend.Invoke(_themeObj, new object[]{ path });
        return (Blend)ret;
    }

    public Blend GetBlend(string path, Blend defaultValue)
    {
        if (HasValue(path))
        {
            object ret = this._getBlend.Invoke(_themeObj, new object[] { path });
            return (Blend)ret;
        }

        return defaultValue;
    }

    public ColorBlend GetColorBlend(string path)
    {
        object ret = this._getColorBlend.Invoke(_themeObj, new object[]{ path });
        return (ColorBlend)ret;
    }

    public ColorBlend GetColorBlend(string path, ColorBlend defaultValue)
    {
        if (HasValue(path))
        {
            object ret = this._getColorBlend.Invoke(_themeObj, new object[] { path });
            return (ColorBlend)ret;
        }

        return defaultValue;
    }

    public string GetString(string path)
    {
        object ret = _getStr.Invoke(_themeObj, new object[]{ path });
        return (string)ret;
    }

    public string GetString( string path, string defaultValue )
    {
        if( HasValue( path ) )
        {
            return GetString( path );
        }

        return defaultValue;
    }

    public Point GetPoint(string path)
    {
        object ret = _getPt.Invoke(_themeObj, new object[]{ path });
        return (Point)ret;
    }

    public Point GetPoint( string path, Point defaultValue )
    {
        if( HasValue( path ) )
        {
            return GetPoint( path );
        }

        return defaultValue;
    }

    public BackgndType GetBackgroundBrush(string path, BackgndType defaultValue)
    {
        // Returns defaultValue when the theme type has no GetBackgroundBrushStr. This method never
        // asks HasValue; it relies on the returned string instead.
        if (_getBackgroundBrushStr == null)
        {
            return defaultValue;
        }

        string s = (string)_getBackgroundBrushStr.Invoke(_themeObj, new object[]{ path });
        // A null or empty string, or a name that TryParse cannot match to a BackgndType member,
        // yields defaultValue.
        if (string.IsNullOrEmpty(s))
        {
            return defaultValue;
        }

        BackgndType enumValue;

        if( !BackgndType.TryParse( s, out enumValue ) )
        {
            return defaultValue;
        }

        return enumValue;
    }

    public bool IsHidden(string path)
    {
        object ret = _isHidden.Invoke(_themeObj, new object[]{ path });
        return (bool)ret;
    }

    public bool ApplyThemeToObject(object obj)
    {
        // Returns false, without invoking anything, when the theme type has no
        // ApplyThemeToObject(object). Otherwise the theme's own bool result is passed through.
        if (_applyThemeToObj == null)
            return false;

        object ret = _applyThemeToObj.Invoke(_themeObj, new object[] { obj });
        return (bool)ret;
    }

    public void ApplyThemeToControlTree(Control root)
    {
        // A null predicate leaves the choice of subtrees to the theme's method.
        ApplyThemeToControlTree(root, null);
    }

    public void ApplyThemeToControlTree(Control root, Predicate<Control> applyThemeToSubTree)
    {
        // Does nothing when the theme type lacks the (Control, Predicate<Control>) method.
        if (_applyThemeToControlTree == null)
            return;
        _applyThemeToControlTree.Invoke(_themeObj, new object[] { root, applyThemeToSubTree });
    }

    public Version FormatVersion
    {
        get 
        { 
            return _formatVersion;
        }
    }


    #region Fileds 

    /// <summary>
    /// The wrapped theme, set once in the constructor; every invocation targets this instance.
    /// </summary>
    private object _themeObj;

    /// <summary>
    /// Each handle below is resolved once in the constructor and stays null when the theme type has
    /// no matching method.
    /// </summary>
    private MethodInfo _isEmpty;

    private MethodInfo _isTreeEmpty;

    private MethodInfo _hasValue;

    private MethodInfo _getBool;

    private MethodInfo _getInt;

    private MethodInfo _getDouble;

    private MethodInfo _getColor;

    private MethodInfo _getFont;

    private MethodInfo _getFontWithMergedDefault;

    private MethodInfo _getFontWithDefault;

    private MethodInfo _getImage;

    private MethodInfo _getC1Icon;

    private MethodInfo _getEnumStr;

    private MethodInfo _getBlend;

    private MethodInfo _getStr;

    private MethodInfo _getPt;

    private MethodInfo _getColorBlend;

    private MethodInfo _getBackgroundBrushStr;

    private MethodInfo _applyThemeToObj;

    private MethodInfo _applyThemeToControlTree;

    private MethodInfo _getThickness;

    private MethodInfo _getCorners;

    private MethodInfo _isHidden;

    /// <summary>
    /// Holds either the theme type's static FormatVersion or ThemeFormatVersion.Min.
    /// </summary>
    private Version _formatVersion;

    /// <summary>
    /// Static and shared by all instances: the single-string parameter list used by most lookups in
    /// the constructor.
    /// </summary>
    static Type[] _paramTypeS = new Type[] { typeof(string) };

    #endregion
}
