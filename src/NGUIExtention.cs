/*
 * Extension methods for NGUI labels and widgets: setters that turn numbers into text, colour and
 * alpha setters, edge positions and a local rect derived from the pivot, and a wrapping routine
 * that keeps the characters in exceptText from starting a line. The edge helpers read
 * localPosition with width or height, and GetRect combines them. WrapTextConvert relies on
 * UILabel.Wrap with the label's current size and font settings, and calls it repeatedly until the
 * result stops changing.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Text;
public static class NGUIExtention
{
    #region UILabel の拡張メソッド
    /// <summary>
    /// テキストを数値から変換して設定。
    /// </summary>
    /// <param name="value"></param>
    /// <param name="format"></param>
    public static void SetText( this UILabel _this, int value, string format = "" )
    {
        // A null or empty format uses the default ToString; any other format string is passed
        // through, so an invalid one throws FormatException.
        _this.text = ( !string.IsNullOrEmpty( format ) ) ? value.ToString( format ) : value.ToString();
    }
    /// <summary>
    /// テキストを数値から変換して設定。
    /// </summary>
    /// <param name="value"></param>
    /// <param name="format"></param>
    public static void SetText( this UILabel _this, decimal value, string format = "" )
    {
        _this.text = ( !string.IsNullOrEmpty( format ) ) ? value.ToString( format ) : value.ToString();
    }
    /// <summary>
    /// テキストを数値から変換して設定。
    /// </summary>
    /// <param name="value"></param>
    /// <param name="format"></param>
    public static void SetText( this UILabel _this, float value, string format = "" )
    {
        _this.text = ( !string.IsNullOrEmpty( format ) ) ? value.ToString( format ) : value.ToString();
    }
    public static void SetActive( this UILabel _this, bool arg_flag )
    {
        _this.gameObject.SetActive( arg_flag );
    }
    #endregion

    #region UISprite の拡張メソッド

    public static void SetColor( this UIWidget _this, Color arg_color )
    {
        _this.color = arg_color;
    }
    /// <summary>
    /// メンバ変数UIWidget.colorの透明度を変更します
    /// </summary>
    /// <param name="arg_alpha"></param>
    public static void SetColor( this UIWidget _this, float arg_alpha )
    {
        // Keeps the current RGB and replaces only alpha.
        _this.color = new Color( _this.color.r, _this.color.g, _this.color.b, arg_alpha );
    }
    public static void SetColor( this UIWidget _this, Color arg_color, float arg_alpha )
    {
        _this.color = new Color( arg_color.r, arg_color.g, arg_color.b, arg_alpha );
    }
    public static void SetActive( this UIWidget _this, bool arg_flag )
    {
        _this.gameObject.SetActive( arg_flag );
    }
    #endregion
    #region UIWidget拡張メソッド
    /// <summary>
    /// Left edge in the parent's local space. Left pivots sit on the edge, right pivots are one
    /// width to its right, and Top, Center and Bottom pivots are half a width to its right.
    /// Example: width 100, pivot Center and x 20 give 20 − 50 = −30.
    /// </summary>
    public static float GetLocalLeft( this UIWidget self )
    {
        switch( self.pivot )
        {
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Left:
            case UIWidget.Pivot.BottomLeft:
                return self.transform.localPosition.x;

            case UIWidget.Pivot.TopRight:
            case UIWidget.Pivot.Right:
            case UIWidget.Pivot.BottomRight:
                return self.transform.localPosition.x - self.width;
        }

        return self.transform.localPosition.x - self.width * 0.5f;
    }

    /// <summary>
    /// Mirror of GetLocalLeft; the same example gives a right edge of 20 + 50 = 70.
    /// </summary>
    public static float GetLocalRight( this UIWidget self )
    {
        switch( self.pivot )
        {
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Left:
            case UIWidget.Pivot.BottomLeft:
                return self.transform.localPosition.x + self.width;

            case UIWidget.Pivot.TopRight:
            case UIWidget.Pivot.Right:
            case UIWidget.Pivot.BottomRight:
                return self.transform.localPosition.x;
        }

        return self.transform.localPosition.x + self.width * 0.5f;
    }

    /// <summary>
    /// Same scheme on the y axis: top pivots sit one height above the bottom edge, and Left, Center
    /// and Right pivots half a height above it.
    /// </summary>
    public static float GetLocalBottom( this UIWidget self )
    {
        switch( self.pivot )
        {
            case UIWidget.Pivot.BottomLeft:
            case UIWidget.Pivot.Bottom:
            case UIWidget.Pivot.BottomRight:
                return self.transform.localPosition.y;

            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Top:
            case UIWidget.Pivot.TopRight:
                return self.transform.localPosition.y - self.height;
        }

        return self.transform.localPosition.y - self.height * 0.5f;
    }

    public static float GetLocalTop( this UIWidget self )
    {
        switch( self.pivot )
        {
            case UIWidget.Pivot.BottomLeft:
            case UIWidget.Pivot.Bottom:
            case UIWidget.Pivot.BottomRight:
                return self.transform.localPosition.y + self.height;

            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Top:
            case UIWidget.Pivot.TopRight:
                return self.transform.localPosition.y;
        }

        return self.transform.localPosition.y + self.height * 0.5f;
    }


    /// <summary>
    /// Builds a Rect from the bottom-left corner, and its size equals the widget's width and height
    /// for every pivot. The example above gives x −30 and width 100.
    /// </summary>
    public static Rect GetRect( this UIWidget self )
    {
        var width = GetLocalRight( self ) - GetLocalLeft( self );
        var height = GetLocalTop( self ) - GetLocalBottom( self );
        return new Rect( GetLocalLeft( self ), GetLocalBottom( self ), width, height );
    }

    public static void WrapTextConvert( this UILabel label, string text )
    {
        string original = text;
        string fitText = string.Empty;

        // When Wrap reports that the text does not fit, the label's current text is compared
        // instead of the wrapped output.
        if( !label.Wrap( original, out fitText ) )
        {
            fitText = label.text;
        }
        // When no break is needed, the text is assigned as given and the line-start handling is
        // skipped.
        if( fitText.Equals( original ) )
        {	// 改行も不要
            label.text = original;
            return;
        }

        // 改行コードの統一
        string afterText = original.Replace( "\r\n", "\n" );

        // 禁則処理用の文字列
        const string exceptText = "、。）」』ぁぃぅぇぉっゃゅょゎァィゥェォッャュョヮヵヶ…！？";

        // Each pass wraps every original line on its own and shifts breaks so no wrapped line
        // starts with a listed character. It then rejoins the lines and wraps the whole text
        // again. The loop ends once that wrap changes nothing or reports that the text does not
        // fit.
        while( true )
        {
            string[] orgLineArray = afterText.Split( new char[] { '\n' } );	// 元の改行位置
            string tempText = string.Empty;
            StringBuilder retutText = new StringBuilder();
            for( int i = 0; i < orgLineArray.Length; i++ )
            {
                if( i > 0 )
                {
                    retutText.Append( "\n" );
                }
                string s = orgLineArray[i];
                if( !label.Wrap( s, out tempText ) )
                {
                    tempText = s;
                }
                // A line that Wrap leaves unchanged, or cannot fit, is copied as is.
                if( tempText.Equals( s ) )
                {
                    retutText.Append( s );
                }
                else
                {       // 改行が発生した
                    string[] newLineArray = tempText.Split( new char[] { '\n' } );
                    string addStr = string.Empty;
                    for( int j = 0; j < newLineArray.Length; j++ )
                    {
                        string s2 = newLineArray[j];
                        string t = s2[0].ToString();
                        // When a wrapped line starts with a listed character, the last character
                        // of the text built so far moves down to begin it. For example, lines あいう
                        // and 。え become あい and う。え. Only one character moves per line in each
                        // pass, and the outer loop handles what remains.
                        if( addStr.Length > 0 && ( exceptText.IndexOf( t ) >= 0 ) )
                        {
                            string t2 = addStr.Substring( addStr.Length - 1, 1 );
                            addStr = addStr.Substring( 0, addStr.Length - 1 );
                            s2 = t2 + s2;
                        }
                        if( addStr.Length > 0 )
                        {
                            addStr += "\n";
                        }
                        addStr += s2;
                    }
                    retutText.Append( addStr );
                }
            }
            afterText = retutText.ToString();
            if( !label.Wrap( afterText, out tempText ) )
            {
                tempText = afterText;
            }
            if( afterText.Equals( tempText ) )
            {
                break;
            }
        }
        // The label gets the rebuilt text with its explicit breaks, CRLF reduced to LF.
        label.text = afterText;
    }


    #endregion
}
