/*
 * Builds a TagCollection of EXIF values for an image: ExtractImageTags, called by the base
 * LoadImage, loops over every TagCode value and reopens the image by path through GetExifTag for
 * each, storing absent tags as empty strings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using AldeTo.Fx.Utilities.Encoding;
using AldeTo.Fx.FileTags.Exif;

namespace AldeTo.Fx.Utilities.ImageProcessing {
  public class ExifTagExtractor : BaseFileProcessor {

    private TagCollection tags;
    public TagCollection Tags {
      get { return tags; }
      set { tags = value; }
    }

    public ExifTagExtractor() : base() { }

    protected override void ExtractImageTags(List<byte> bytes) {
      Tags = new TagCollection();

      string tempTagValue;
      Tag tag;

      foreach (int tagCode in Enum.GetValues(typeof(TagCode))) {
        tempTagValue = GetExifTag(fi.FullName, tagCode);
        tag = new Tag() { Id = (uint)tagCode, Value = tempTagValue };

        Tags.Add((TagCode)tagCode, tag);
      }
    }
    /// <summary>
    /// Method to extract an EXIF value from an image.
    /// </summary>
    public static string GetExifTag(string filePath, int tagCode) {
      PropertyItem pi = null;
      string v = String.Empty;

      using (System.Drawing.Image img = System.Drawing.Image.FromFile(filePath)) {
        try {
          pi = img.GetPropertyItem(tagCode);

          // Drops the final byte, the terminator of ASCII values, so 6 bytes give 5 characters; an
          // empty value gives a count of -1, which throws and falls to the empty result.
          v = System.Text.Encoding.UTF8.GetString(pi.Value, 0, pi.Value.Length - 1);
        }
        catch {
          //suppress errors, return blank
        }
      }
      return v;
    }
  }
}
