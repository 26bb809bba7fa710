/*
 * Converts rectangles between PDFNet's corner-based Rect and the origin-plus-size RectangleD, maps
 * a rectangle through the inverse of a given matrix, and reads an annotation's text: the value of
 * a text-field widget, or the contents of any other annotation type.
 */
using System;
using pdftron.PDF;
using quateza.Sdk.Utilities.Types;

static class AnnotationHelpers
{
  public static void TransformRect(pdftron.Common.Matrix2D m, ref Rect rect)
  {
    double x1 = rect.x1;
    double x2 = rect.x2;
    double y1 = rect.y1;
    double y2 = rect.y2;

    m.Mult(ref x1, ref y1);
    m.Mult(ref x2, ref y2);

    rect = new Rect(x1, y1, x2, y2);
    // Mapping both corners can reverse their order, for example under a flip, so Normalize
    // reorders them; ToRectangleD relies on this to get a width and height that are not negative.
    rect.Normalize();
  }

  public static RectangleD TransformRectangle(pdftron.Common.Matrix2D match, RectangleD rect)
  {
    var m = match.Inverse();

    Rect r = ToRect(rect);
    TransformRect(m, ref r);

    return ToRectangleD(r);
  }

  public static RectangleD ToRectangleD(Rect src)
  {
    return new RectangleD(src.x1, src.y1, src.x2 - src.x1, src.y2 - src.y1);
  }

  public static Rect ToRect(RectangleD src)
  {
    return new Rect(src.X, src.Y, src.X + src.Width, src.Y + src.Height);
  }

  public static string GetAnnotationText(Annot annot, Annot.Type annotType)
  {
    if(!annot.IsValid()) return string.Empty;
    switch(annotType)
    {
      case Annot.Type.e_Widget:
      {
        using(var f = new Field(annot.GetSDFObj()))
        {
          if(!f.IsValid()) return string.Empty;
          if(f.GetType() == Field.Type.e_text)
          {
            return f.GetValueAsString();
          }
          // Widgets that are not text fields leave the switch and return the empty string.
          break;
        }
      }
      default:
      {
        using(var a = new pdftron.PDF.Annots.FreeText(annot))
        {
          return a.GetContents();
        }
      }
    }

    return string.Empty;
  }
}
