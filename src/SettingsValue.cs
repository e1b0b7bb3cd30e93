/*
 * Holds a setting as a string and converts it on each cast. Ints, floats and bools are stored
 * through ToString and parsed back with the current culture.
 */
using System;
using System.Globalization;

[Serializable]
public class SettingsValue {

  private string value = string.Empty;

  public SettingsValue( string value ) { this.value = value; }
  /// <summary>
  /// A null argument throws here.
  /// </summary>
  public SettingsValue( object value ) { this.value = value.ToString(); }

  public static implicit operator string(  SettingsValue obj ) { return obj.value; }
  public static implicit operator int(     SettingsValue obj ) { return Int32.Parse( obj.value ); }
  /// <summary>
  /// NumberStyles.Currency also accepts currency symbols, thousands separators and parentheses for
  /// negatives.
  /// </summary>
  public static implicit operator float(   SettingsValue obj ) { return Single.Parse( obj.value, NumberStyles.Currency ); }
  public static implicit operator bool(    SettingsValue obj ) { return Boolean.Parse( obj.value ); }

  public static implicit operator SettingsValue( string obj ) { return new SettingsValue( obj ); }
  public static implicit operator SettingsValue( int obj ) { return new SettingsValue( obj ); }
  public static implicit operator SettingsValue( float obj ) { return new SettingsValue( obj ); }
  public static implicit operator SettingsValue( bool obj ) { return new SettingsValue( obj ); }

}
