/*
 * Command-line tool for a JPEG file. With one argument it lists each IFD0 field from
 * TiffTagExtractor and each EXIF tag with non-empty text. With a second argument naming a TagCode,
 * it prints only that tag from both extractors. A wrong argument count returns 1. An
 * InvalidDataException from reading, such as a file with no APP1 segment, prints its message and
 * returns 2. Success returns 0.
 */
using System;
using System.IO;
using AldeTo.Fx.FileTags.Exif;
using AldeTo.Fx.FileTags.Tiff;

namespace AldeTo.Fx.Utilities.ImageProcessing.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2)
            {
                Console.WriteLine("usage: AldeTo.Fx.Utilities.ImageProcessing.Example <image.jpg> [tag code or name]");
                return 1;
            }

            try
            {
                Print(args);
            }
            catch (InvalidDataException e)
            {
                Console.WriteLine("{0}: {1}", args[0], e.Message);
                return 2;
            }
            return 0;
        }

        private static void Print(string[] args)
        {
            if (args.Length == 2)
            {
                // Enum.Parse takes a member name or a number string; an unknown name throws
                // ArgumentException, which the catch in Main does not handle.
                TagCode code = (TagCode)Enum.Parse(typeof(TagCode), args[1]);
                // GetTiffTag returns null when IFD0 has no field with this code, hence the
                // "(none)" branch.
                IFDField field = TiffTagExtractor.GetTiffTag(args[0], (int)code);
                Console.WriteLine("TIFF {0}: {1}", code, field == null ? "(none)" : Describe(field));
                Console.WriteLine("EXIF {0}: {1}", code, ExifTagExtractor.GetExifTag(args[0], (int)code));
                return;
            }

            Console.WriteLine("TIFF fields of IFD0:");
            foreach (IFDField field in TiffTagExtractor.GetAllTiffTags(args[0]))
                Console.WriteLine("  {0}", Describe(field));

            Console.WriteLine("EXIF tags:");
            ExifTagExtractor exif = new ExifTagExtractor();
            exif.LoadImage(args[0]);
            // Tags has an entry for every TagCode, and absent tags hold the empty string, so this
            // filter keeps only tags found in the image.
            foreach (var tag in exif.Tags)
                if (tag.Value.Value != string.Empty)
                    Console.WriteLine("  {0} (0x{1:X4}): {2}", tag.Key, tag.Value.Id, tag.Value.Value);
        }

        private static string Describe(IFDField field)
        {
            // Fields whose data lies elsewhere print their ValueOffset instead of Text, which can
            // be null for them.
            return string.Format("{0} (0x{1:X4}) type {2} count {3}: {4}", field.TagId, (int)field.TagId, field.TypeId, field.Count,
                field.IsOffset ? "at offset " + field.ValueOffset : field.Text);
        }
    }
}
