/*
 * Lists the files in a folder that match a search pattern read from StringTable, and loads nesting
 * parameters from those files on demand. Results are kept by path, so each file is read at most
 * once. When the folder does not exist, it is created and the file list stays null, which HasFiles
 * reports as false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ButtonEffects
{
    internal sealed class NestingParameterCache
    {
        private string[] files;

        private Dictionary<string, RhinoNestKernel.Nesting.RhinoNestNestingParameters> parametersByPath;

        internal NestingParameterCache(string folderPath)
        {
            parametersByPath = new Dictionary<string, RhinoNestKernel.Nesting.RhinoNestNestingParameters>();
            if (!Directory.Exists(folderPath))
            {
                var directoryInfo = Directory.CreateDirectory(folderPath);
                return;
            }
            files = Directory.GetFiles(folderPath, StringTable.GetString(14938));
        }

        internal List<Tuple<string, string>> GetFileEntries()
        {
            return files.Select((string path)
                => new Tuple<string, string>(Path.GetFileNameWithoutExtension(path), path)).ToList<Tuple<string, string>>();
        }

        /// <summary>
        /// Whatever TryLoadParameters puts in its out value is stored, even when the load fails.
        /// Later calls for the same path return that stored value without retrying.
        /// </summary>
        internal RhinoNestKernel.Nesting.RhinoNestNestingParameters GetParameters(string filePath)
        {
            if (!parametersByPath.ContainsKey(filePath))
            {
                Geometry.NestingXmlStore.TryLoadParameters(filePath, out var parameters);
                parametersByPath.Add(filePath, parameters);
            }
            return parametersByPath[filePath];
        }

        internal bool HasFiles()
        {
            return files != null && files.Length != 0;
        }
    }
}
