/*
 * Reads up to the first 1024 bytes of a file into fi and bytes, then calls the subclass hook
 * ExtractImageTags with them.
 */
using System.Collections.Generic;
using System.IO;
using AldeTo.Fx.FileTags.Exif;

namespace AldeTo.Fx.Utilities.ImageProcessing {
  public abstract class BaseFileProcessor {

    protected FileInfo fi;
    protected List<byte> bytes;

    protected abstract void ExtractImageTags(List<byte> bytes);

    public void LoadImage(string filePath) {
      //setting field values
      fi = new FileInfo(filePath);
      bytes = GetFileBytes(fi, 0, 1024);

      ExtractImageTags(bytes);
    }
    protected List<byte> GetFileBytes(FileInfo fi, long startIndex, long bytes) {
      // The buffer starts zero-filled, so a 300-byte file gives 300 data bytes followed by 724
      // zeros.
      byte[] buffer = new byte[bytes];

      using (FileStream stream = fi.Open(FileMode.Open, FileAccess.Read, FileShare.Read)) {
        stream.Read(buffer, 0, buffer.Length);
      }

      List<byte> result = new List<byte>();
      result.AddRange(buffer);
      return result;
    }
  }
}
