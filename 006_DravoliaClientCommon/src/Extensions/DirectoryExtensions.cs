using System.IO;

namespace Dravolia.Client.Common.Extensions
{
    public static class DirectoryExtensions
    {
        /// <summary>
        /// Copies the files of sourceDirName into destDirName, creating it; subfolders only when
        /// copySubDirs is set. Existing files are overwritten.
        /// </summary>
        public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            var source = new DirectoryInfo(sourceDirName);
            if (!source.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist: " + sourceDirName);
            }

            Directory.CreateDirectory(destDirName);
            foreach (var file in source.GetFiles())
            {
                file.CopyTo(Path.Combine(destDirName, file.Name), true);
            }

            if (copySubDirs)
            {
                foreach (var subDir in source.GetDirectories())
                {
                    DirectoryCopy(subDir.FullName, Path.Combine(destDirName, subDir.Name), true);
                }
            }
        }
    }
}
