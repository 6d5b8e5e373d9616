/*
 * Extends the WinForms combo box so that it draws its own items. Items whose text is empty or
 * begins with "---" are drawn as horizontal separator lines. Choosing an item whose text begins
 * with "---" is undone by restoring the previous index. An optional event lets callers pick the
 * text brush for each item, and selected items are drawn in white on blue.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tools.Windows.Components
{
  public class ComboBox : System.Windows.Forms.ComboBox
  {
    private SolidBrush backColorBrush;
    private SolidBrush foreColorBrush;
    private SolidBrush backColorBrushInverse;
    private SolidBrush foreColorBrushInverse;
    private SolidBrush backColorBrushDisabled;
    private SolidBrush foreColorBrushDisabled;

    private Pen separatorPen;

    /// <summary>
    /// The returned brush is used only for unselected items; without a handler, black is used.
    /// </summary>
    public delegate Brush ComboBoxTextColor( object item );
    public event ComboBoxTextColor OnDrawComboBoxTextColor;

    /// <summary>
    /// Index of the last selection whose text does not begin with "---". It stays -1 until one is
    /// made, so choosing such an item first clears the selection.
    /// </summary>
    private int lastSelected = -1;

    public ComboBox()
    {
      DrawItem += OnDrawItem;
      DrawMode = DrawMode.OwnerDrawFixed;
      SelectedIndexChanged += OnSelectedIndexChanged;
      EnabledChanged += EnableDisplayCombo_EnabledChanged;
      backColorBrush = new SolidBrush( Color.White );
      foreColorBrush = new SolidBrush( Color.Black );
      backColorBrushInverse = new SolidBrush( Color.DodgerBlue );
      foreColorBrushInverse = new SolidBrush( Color.White );
      backColorBrushDisabled = new SolidBrush( SystemColors.ButtonFace );
      foreColorBrushDisabled = new SolidBrush( Color.DarkGray );
      separatorPen = new Pen( Color.Black );
    }

    private void EnableDisplayCombo_EnabledChanged( object sender , EventArgs e )
    {
      // The text is editable while enabled, and the box switches to the fixed-list style while
      // disabled.
      if (Enabled)
      {
        DropDownStyle = ComboBoxStyle.DropDown;
      }
      else
      {
        DropDownStyle = ComboBoxStyle.DropDownList;
      }
    }

    private void OnSelectedIndexChanged( object sender , System.EventArgs e )
    {
      ComboBox cb = sender as ComboBox;

      if (cb.SelectedItem != null && cb.SelectedItem.ToString().StartsWith( "---" ))
      {
        // Assigning the index raises this handler again, which then records the restored index as
        // the last selection.
        cb.SelectedIndex = lastSelected;
      }
      else
      {
        lastSelected = cb.SelectedIndex;
      }
    }

    private void OnDrawItem( object sender , DrawItemEventArgs e )
    {
      // The index is -1 when there is no item to draw, so nothing is painted.
      if (0 <= e.Index)
      {
        var item = Items[e.Index];

        Brush textBrush;
        if (OnDrawComboBoxTextColor != null)
        {
          textBrush = OnDrawComboBoxTextColor( item );
        }
        else
        {
          textBrush = Brushes.Black;
        }

        var text = item.ToString();
        if (string.IsNullOrEmpty( text ) || text.StartsWith( "---" ))
        {
          e.Graphics.FillRectangle( backColorBrush , e.Bounds );
          // The line sits at the vertical middle of the item; bounds from 10 to 26 give y = 18.
          e.Graphics.DrawLine( separatorPen , new Point( e.Bounds.Left , ( e.Bounds.Top + e.Bounds.Bottom ) / 2 ) , new Point( e.Bounds.Right , ( e.Bounds.Top + e.Bounds.Bottom ) / 2 ) );
        }
        else
        {
          Brush backBrush;
          Brush foreBrush;
          if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
          {
            backBrush = backColorBrushInverse;
            foreBrush = foreColorBrushInverse;
          }
          else
          {
            backBrush = backColorBrush;
            foreBrush = textBrush;
          }

          e.Graphics.FillRectangle( backBrush , e.Bounds );
          e.Graphics.DrawString( text , e.Font , foreBrush , e.Bounds );
        }

        e.DrawFocusRectangle();
      }
    }
  }
}
