/*
 * Shows a list of images, or text for other items, with the selected row filled in a highlight
 * color and each image scaled to fit its row. Selection changes reach subscribers through a
 * delegate field that the add and remove methods update without a lock. Setting placeholder text
 * raises a flag, and the next paint runs Execute, which turns that text into a highlight color
 * through the skin lookup and repaints.
 */
using log4net;
using quateza.Sdk.WinFormControls.Tools;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

internal sealed class ImageListBox : SkinListBox, IExecutable
{
  /// <summary>
  /// Holds the multicast delegate invoked on each selection change, and is null when nobody has
  /// subscribed.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private ImageSelectedHandler cThisComboBox_ImageSelectedListener;

  private Color cImageSelectionColor;
  private string cImageNameOnClick;

  public ImageListBox() {
    base.SelectedIndexChanged += delegate(object sender, EventArgs e) {
      try {
        // With no selection SelectedIndex is -1, so this indexer throws and the catch skips the
        // notification, while the Refresh below still runs.
        object imageObject = base.Items[SelectedIndex];

        ImageSelectedHandler imageSelected = cThisComboBox_ImageSelectedListener;
        // Non-image items reach subscribers as a null image because of the as cast.
        imageSelected?.Invoke(this, imageObject as Image);
      } catch {
        // acceptable
      }
      // if a reset happens, the selected image may stay the same and not be repainted otherwise
      Refresh();
    };
  }

  public void AddImageSelected(ImageSelectedHandler value) {
    ImageSelectedHandler imageSelectedEventHandler = this.cThisComboBox_ImageSelectedListener;
    ImageSelectedHandler imageSelectedEventHandler2;
    // Retries until no other thread replaced the delegate between the read and the swap, so
    // concurrent adds don't drop each other.
    do {
      imageSelectedEventHandler2 = imageSelectedEventHandler;
      ImageSelectedHandler value2 = (ImageSelectedHandler)Delegate.Combine(imageSelectedEventHandler2, value);
      imageSelectedEventHandler = System.Threading.Interlocked.CompareExchange(ref cThisComboBox_ImageSelectedListener, value2, imageSelectedEventHandler2);
    }
    while (imageSelectedEventHandler != imageSelectedEventHandler2);
  }

  public void RemoveImageSelected(ImageSelectedHandler value) {
    ImageSelectedHandler imageSelectedEventHandler = this.cThisComboBox_ImageSelectedListener;
    ImageSelectedHandler imageSelectedEventHandler2;
    do {
      imageSelectedEventHandler2 = imageSelectedEventHandler;
      // Removing a handler that was never added leaves the delegate unchanged, and the loop ends
      // after one pass.
      ImageSelectedHandler value2 = (ImageSelectedHandler)Delegate.Remove(imageSelectedEventHandler2, value);
      imageSelectedEventHandler = System.Threading.Interlocked.CompareExchange(ref cThisComboBox_ImageSelectedListener, value2, imageSelectedEventHandler2);
    }
    while (imageSelectedEventHandler != imageSelectedEventHandler2);
  }

  public Color GetHighlightColor() {
    return cImageSelectionColor;
  }

  public void SetHighlightColor(Color value) {
    cImageSelectionColor = value;
    NotifyRedrawRequired();
  }

  public string GetPlaceholderText() {
    return cImageNameOnClick;
  }

  public void SetPlaceholderText(string value) {
    cImageNameOnClick = value ?? "";
    NeedToSetClickDefaultImageName = true;
    // Calls Refresh without the Visible check, and the resulting paint runs OnDrawItem, whose
    // Execute call applies the color for the new text.
    Refresh();
  }

  private void NotifyRedrawRequired() {
    if (!Visible) {
      return;
    }

    Refresh();
  }

  protected override void OnDrawItem(object sender, DrawItemEventArgs e) {
    // Runs first so a pending placeholder color is applied before the background fill reads
    // GetHighlightColor.
    Execute();
    if (Items.Count > 0 && e.Index >= 0 && e.Index < Items.Count) {
      var isSelected = e.Index == SelectedIndex;

      // clear background
      using (var bgBrush = new SolidBrush(isSelected ? GetHighlightColor() : BackColor)) {
        e.Graphics.FillRectangle(bgBrush, e.Bounds);
      }

      // Leaves a 2-pixel margin on each side, so a 100x50 row gives a 96x46 content area.
      var contentRect = new Rectangle(e.Bounds.X + 2,
        e.Bounds.Y + 2,
        e.Bounds.Width - 2 * 2,
        e.Bounds.Height - 2 * 2);

      var item = Items[e.Index];

      if (item is Image currentImage) {
        using (var imageClone = new Bitmap(currentImage)) {
          // The larger of the two factors keeps the aspect ratio and fits both sides, scaling up
          // as well as down: a 200x100 image in 96x46 gives ratio max(2.08, 2.17) = 2.17 and is
          // drawn at 92x46.
          var ratio = Math.Max((float)imageClone.Width / contentRect.Width,
            (float)imageClone.Height / contentRect.Height);

          var width = imageClone.Width / ratio;
          var height = imageClone.Height / ratio;

          // Images sit at the left edge and are centered only vertically.
          var x = 0f;
          var y = (contentRect.Height - height) / 2;

          e.Graphics.DrawImage(imageClone, contentRect.X + x, contentRect.Y + y, width, height);
        }
      }
      else {
        // in this case, draw string item
        var textFormat = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Center, VerticalAlignment.Center, RightToLeft);

        TextRenderer.DrawText(e.Graphics, item != null ? item.ToString() : "", Font, contentRect,
          isSelected ? SelectedColor : ForeColor, textFormat);
      }
    }
  }

  public override void Execute() {
    base.Execute();
    if (!NeedToSetClickDefaultImageName) {
      return;
    }

    // needs to be set only once; cleared first, as SetHighlightColor repaints at once and that
    // repaint must find the flag clear
    NeedToSetClickDefaultImageName = false;
    // Passes the placeholder text and the current highlight color to
    // SkinDocument.GetColorOrDefault and stores its result, which repaints when visible.
    SetHighlightColor(SkinDocument.GetColorOrDefault(GetPlaceholderText(), GetHighlightColor()));
  }

  // event handler delegate must be defined publically in order to be used by implementing controls/containers
  public delegate void ImageSelectedHandler(ImageListBox sender, Image selectedImage);
}
