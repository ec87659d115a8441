/*
 * An EXIF tag's numeric id and text, plus a dictionary of them keyed by TagCode.
 */
using System.Collections.Generic;

namespace AldeTo.Fx.FileTags.Exif {
  public class Tag {
    public uint Id { get; set; }
    public string Value { get; set; }
  }

  public class TagCollection : Dictionary<TagCode, Tag> {
  }
}
