/*
 * Draws each list row as a key right-aligned against a fixed x offset, followed by its value in
 * white. AddKeyValue fills two parallel lists indexed like Items; when those are null, drawing
 * casts each item to KeyValue instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Peekaboo
{
  public class KeyValueListbox : ListBox
  {
    private List<String> keyList;
    private List<String> valueList;

    /// <summary>
    /// Keys end and values start at this x; with the default, a key measuring 40 wide is drawn at
    /// 30.
    /// </summary>
    public int TextOffset = 70;
    
    public KeyValueListbox()
    {
      BackColor     = Color.CornflowerBlue;
      BorderStyle   = BorderStyle.FixedSingle;
      Font          = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      ForeColor     = Color.MidnightBlue;
      FormattingEnabled = true;
      HorizontalScrollbar = true;
      ItemHeight    = 15;
      // Owner drawing makes DrawKeyListHandler render the rows.
      DrawMode      = System.Windows.Forms.DrawMode.OwnerDrawVariable;
      DrawItem     += this.DrawKeyListHandler;
    }

    public void Clear()
    {
      this.Items.Clear();
      // Null lists make drawing fall back to casting items to KeyValue.
      this.keyList   = null;
      this.valueList = null;
    }

    public void AddKeyValue(String key, String value)
    {
      if (keyList == null)
      {
        this.keyList   = new List<string>();
        this.valueList = new List<string>();
      }
      keyList.Add(key);
      valueList.Add(value);
      // Items gets only the key, keeping its indices aligned with both lists.
      this.Items.Add(key);
    }

    private void DrawKeyListHandler(object sender, DrawItemEventArgs e)
    {
      e.DrawBackground();
      e.DrawFocusRectangle();
      
      if (e.Index < 0)
      {
        return;
      }
      if (this.Items.Count < 1)
      {
        return;
      }

      SizeF wSize = new SizeF();
    
      string key;
      string value;
      if (keyList != null)
      {
        key = keyList[e.Index];
        // Empty keys get no separator, unlike the KeyValue path.
        if (key != "")
        {
          key += ":  ";
        }
        value = valueList[e.Index];
      }
      else
      {
        KeyValue kv = (KeyValue)this.Items[e.Index];
        key = kv.Key + ":  ";
        value = kv.Value;
      }

      wSize = e.Graphics.MeasureString(key, e.Font);

      // Subtracting the measured width right-aligns the key against TextOffset.
      e.Graphics.DrawString(key, e.Font, Brushes.MidnightBlue, 
                            new PointF(TextOffset - wSize.Width, e.Bounds.Y));
      e.Graphics.DrawString(value, e.Font, Brushes.White, 
                            new PointF(TextOffset, e.Bounds.Y));
    }
  }
}
