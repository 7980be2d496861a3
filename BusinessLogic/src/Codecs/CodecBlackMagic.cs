/*
 * Indexes only Blackmagic RAW (.braw) files, one clip per file, in the same way as the base codec.
 * Unlike the base, it removes only the .braw paths from the caller's list and leaves every other
 * file in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessLogic.BlackWhiteList;
using BusinessLogic.Interfaces;
using BusinessLogic.Reports;
using LongPath;

namespace BusinessLogic.Codecs
{
    public class CodecBlackMagic : CodecBase
    {
        public override IReadOnlyList<IWhiteList> WhiteListFilters
        {
            get
            {
                return
                    new List<IWhiteList>
                    {
                        new Extension(".braw"),
                    }.AsReadOnly();
            }
        }
        public override void ProcessMediaInFolder(
            string directory,
            ref List<string> mediaFiles,
            ref IReport report
            )
        {
            // With no .braw file present, nothing is added to the report, not even an empty folder
            // entry, and the list is left untouched.
            if (mediaFiles.Any(file => file.EndsWith(".braw", StringComparison.InvariantCultureIgnoreCase)))
            {
                // The matches are copied into their own list first, because mediaFiles is changed
                // only after the loop.
                var braws = new List<string>(
                    mediaFiles.Where(file => file.EndsWith(".braw", StringComparison.InvariantCultureIgnoreCase)));

                // Report
                IFolder rFolder = AddFolderToReport(directory, ref report);


                // Each .braw becomes its own clip, adding one to ClipCount and its own length to
                // Size.
                foreach (var braw in braws)
                {
                    var fileInfo = new FileInfo(braw);
                    rFolder.Media.Add(new Clip
                    {
                        IndexedCodec = this,
                        ClipName = Path.GetFileNameWithoutExtension(braw),
                        FileName = braw,
                        Size = fileInfo.Length,
                        CreationDate = fileInfo.CreationTimeUtc,
                    });
                    report.Summary.ClipCount++;
                    report.Summary.Size += fileInfo.Length;
                }

                // Remove braws handled so far.
                mediaFiles.RemoveAll(
                    file => file.EndsWith(".braw", StringComparison.InvariantCultureIgnoreCase)
                    );
            }
        }
    }
}
