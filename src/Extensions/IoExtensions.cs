namespace DRATELIO.Common.Extensions;

[Serializable]
public static class IoExtensions
{
    /// <summary>
    /// Deletes everyting in directory, but not the directory itself
    /// </summary>
    /// <param name="directoryInfo"></param>
    public static void ClearDirectoryContents(this DirectoryInfo directoryInfo)
    {
        if (!directoryInfo.Exists)
        {
            return;
        }

        // Files are deleted before subfolders, each of which is deleted recursively. A missing
        // directory is a no-op. A failure partway leaves the rest in place.
        directoryInfo.EnumerateFiles()
            .ForEach(f => f.Delete());
                
        directoryInfo.EnumerateDirectories()
            .ForEach(d => d.Delete(true));
    }
}
