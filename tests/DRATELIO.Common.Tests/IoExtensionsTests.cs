/*
 * Tests ClearDirectoryContents on a real temporary folder holding a file and a subfolder, and on a
 * path that does not exist.
 */
using DRATELIO.Common.Extensions;

namespace DRATELIO.Common.Tests;

public class IoExtensionsTests
{
    [Fact]
    public void ClearDirectoryContents_RemovesFilesAndSubfoldersButKeepsFolder()
    {
        var folder = Directory.CreateTempSubdirectory("dratelio-");
        try
        {
            File.WriteAllText(Path.Combine(folder.FullName, "a.txt"), "a");
            var sub = folder.CreateSubdirectory("sub");
            File.WriteAllText(Path.Combine(sub.FullName, "b.txt"), "b");

            folder.ClearDirectoryContents();

            Assert.True(Directory.Exists(folder.FullName));
            Assert.Empty(Directory.EnumerateFileSystemEntries(folder.FullName));
        }
        finally
        {
            // Deletes recursively in finally, so the temp folder goes even when an assertion
            // fails.
            folder.Delete(true);
        }
    }

    [Fact]
    public void ClearDirectoryContents_LeavesMissingFolderAlone()
    {
        // A fresh GUID under the temp path names a folder that should not exist. Clearing it must
        // neither throw nor create it.
        var missing = new DirectoryInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));

        missing.ClearDirectoryContents();

        Assert.False(missing.Exists);
    }
}
