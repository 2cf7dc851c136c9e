namespace C1.Win.CynoLio.BulletGraph{using System;using System.ComponentModel;using System.Drawing;using C1.Win.CynoLio.Localization;
/// <summary>Represents a border for the C1BulletGraph.</summary>
/// <seealso cref="T:C1.Win.CynoLio.BulletGraph.BulletGraphModel"/>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class BulletGraphBorder : INotifyPropertyChanged, ICloneable, IEquatable<BulletGraphBorder>
{Color color;double thickness;CynoLioBorderStyle lineStyle;
/// <summary>
/// Defaults are the constructor arguments rather than fixed constants. ShouldSerialize and Reset
/// therefore compare against the values this instance was built with.
/// </summary>
Color defaultColor;
double defaultThickness;
CynoLioBorderStyle defaultLineStyle;
/// <summary>Initializes a new instance of the <see cref="C1.Win.CynoLio.BulletGraph.BulletGraphBorder"/> class.</summary>
public BulletGraphBorder():this(Color.Empty,0.1,CynoLioBorderStyle.None)
{}
/// <summary>Initializes a new instance of the <see cref="C1.Win.CynoLio.BulletGraph.BulletGraphBorder"/> class.</summary>
/// <param name="color">The color to be used for the border being constructed.</param>
/// <param name="thickness">The thickness to be used for the border being constructed.</param>
/// <param name="style">The style to be used for the border being constructed.</param>
public BulletGraphBorder(Color color,double thickness,CynoLioBorderStyle style)
{

// Current values start equal to their defaults, so a new border serializes nothing.
defaultColor=this.color=color;defaultThickness=this.thickness=thickness;defaultLineStyle=lineStyle=style;

}

/// <summary>Gets or sets the color of the C1BulletGraph element.</summary>
/// 
[C1Description("BulletGraphBorderStyle.Color","Gets or sets the color of the C1BulletGraph element.")]
public Color Color{get{return color;}set{if(color!=value){color=value;OnPropertyChanged("Color");}}}

internal bool ShouldSerializeColor()
{
return color!=defaultColor;
}

internal void ResetColor()
{
// Goes through the setter, so a reset raises PropertyChanged like any other change.
Color=defaultColor;
}

/// <summary>Gets or sets the thickness of the C1BulletGraph element.</summary>
/// 
[C1Description("Style.Thickness","Gets or sets the thickness of the C1BulletGraph element.")]
public double Thickness{get{return thickness;}set{if(this.thickness!=value){this.thickness=value;OnPropertyChanged("Thickness");}}}

internal bool ShouldSerializeThickness()
{
return this.thickness!=defaultThickness;
}

internal void ResetThickness()
{
Thickness=defaultThickness;
}

/// <summary>Specifies the style of lines drawn with a border.</summary>
/// <value>One of the <see cref="CynoLioBorderStyle"/> enumeration values,
///  specifying the style of lines drawn with a border. The default is <see cref="CynoLioBorderStyle.None"/>.</value>
/// <seealso cref="CynoLioBorderStyle"/>
[C1Description("CynoLioBorder.LineStyle","Specifies the style of lines drawn with a border.")]
public CynoLioBorderStyle LineStyle{get{return this.lineStyle;}set{if(this.lineStyle!=value){this.lineStyle=value;OnPropertyChanged("LineStyle");}}}

internal bool ShouldSerializeLineStyle()
{
return this.lineStyle!=this.defaultLineStyle;
}

internal void ResetLineStyle()
{
LineStyle=this.defaultLineStyle;
}

#region ICloneable Members

/// <summary>
/// Clones a <see cref="BulletGraphBorder"/> object.
/// </summary>
/// <returns>A clone of this object.</returns>
public virtual object Clone()
{
// Builds with the parameterless constructor and then calls Copy, so the clone also takes the
// source's defaults.
BulletGraphBorder v=new BulletGraphBorder();
v.Copy(this);
return v;
}

/// <summary>
/// Copies properties from an original <see cref="BulletGraphBorder"/> object.
/// </summary>
/// <param name="prototype">The <see cref="BulletGraphBorder"/> object to copy.</param>
public virtual void Copy(BulletGraphBorder prototype)
{
// Defaults are copied before values, so the target's ShouldSerialize results match the source. The
// setters then raise PropertyChanged only for values that differ.
this.defaultColor=prototype.defaultColor;
this.defaultThickness=prototype.defaultThickness;
this.defaultLineStyle=prototype.defaultLineStyle;

LineStyle=prototype.LineStyle;
Thickness=prototype.Thickness;
Color=prototype.Color;
}
#endregion

#region IEquatable<BulletGraphBorder> Members

/// <summary>
/// Indicates whether the current value is equal to another object of the same type.
/// </summary>
/// <param name="obj">An object to compare with this object.</param>
/// <returns>
/// true if the current value is equal to the other parameter;
/// otherwise, false.
/// </returns>
public bool Equals(BulletGraphBorder obj)
{
if((object)obj==null)return false;
// Compares current values only and ignores defaults. Thickness is compared as an exact double.
return this.Color==obj.Color&&this.Thickness==obj.Thickness&&this.LineStyle==obj.LineStyle;
}
#endregion

/// <summary>
/// Determines whether the specified <see cref="BulletGraphBorder"/>s are equal.
/// </summary>
/// <param name="b1">The first <see cref="BulletGraphBorder"/> to compare.</param>
/// <param name="b2">The second <see cref="BulletGraphBorder"/> to compare.</param>
/// <returns>true if the specified objects are equal; otherwise, false.</returns>
public static bool operator==(BulletGraphBorder b1,BulletGraphBorder b2)
{
// Two nulls are equal; a null and a non-null are not.
if((object)b1==null)return (object)b2==null;
return b1.Equals(b2);
}

/// <summary>
/// Determines whether the specified <see cref="BulletGraphBorder"/>s are not equal.
/// </summary>
/// <param name="b1">The first <see cref="BulletGraphBorder"/> to compare.</param>
/// <param name="b2">The second <see cref="BulletGraphBorder"/> to compare.</param>
/// <returns>true if the specified objects are not equal; otherwise, false.</returns>
public static bool operator!=(BulletGraphBorder b1,BulletGraphBorder b2)
{
return !(b1==b2);
}

/// <summary>
/// Determines whether the specified <see cref="BulletGraphBorder"/> is equal to this pair.
/// </summary>
/// <param name="obj">The <see cref="BulletGraphBorder"/> to compare.</param>
/// <returns>true if the specified <see cref="BulletGraphBorder"/> is equal to this pair; otherwise, false.</returns>
public override bool Equals(object obj)
{
if(obj is BulletGraphBorder)return Equals((BulletGraphBorder)obj);
// Any other type falls back to reference equality.
return base.Equals(obj);
}

/// <summary>
/// Gets the HashCode.
/// </summary>
/// <returns>The HashCode of this pair.</returns>
public override int GetHashCode()
{
return base.GetHashCode();
}

#region INotifyPropertyChanged Members

/// <summary>
/// Occurs when a property value changes.
/// </summary>
public event PropertyChangedEventHandler PropertyChanged;

/// <summary>
/// No event is raised when nothing is subscribed.
/// </summary>
private void OnPropertyChanged(string propertyName)
{
(PropertyChanged)?.Invoke(this,new PropertyChangedEventArgs(propertyName));
}
#endregion
}}
