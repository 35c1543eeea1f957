using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;

namespace ButtonEffects
{
    /// <summary>
    /// Imports files into the active document through the host's Import command, one file at a
    /// time. Files the host could not import are listed in failedFiles; for each imported file
    /// the ids of the objects it added are listed in objectIds.
    /// </summary>
    internal static class FileImporter
    {
        internal static bool ImportFiles(string[] files, out List<string> failedFiles, out List<List<Guid>> objectIds)
        {
            failedFiles = new List<string>();
            objectIds = new List<List<Guid>>();
            var doc = RhinoDoc.ActiveDoc;
            foreach (var file in files)
            {
                var before = new HashSet<Guid>(doc.Objects.Select(o => o.Id));
                if (!RhinoApp.RunScript("_-Import \"" + file + "\" _Enter", false))
                {
                    failedFiles.Add(file);
                    continue;
                }
                objectIds.Add(doc.Objects.Select(o => o.Id).Where(id => !before.Contains(id)).ToList());
            }
            return failedFiles.Count == 0;
        }

        internal static bool ImportStep(string[] files, out List<string> failedFiles, out List<List<Guid>> objectIds)
        {
            return ImportFiles(files, out failedFiles, out objectIds);
        }
    }
}
