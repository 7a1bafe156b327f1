/*
 * Tests copying properties between two unrelated types and a shallow clone. The pair differ on
 * purpose. Kept carries DoNotCopy on the destination side. Items is read-only there and has
 * another type. OnlyInSource has no counterpart.
 */
using DRATELIO.Common.Attributes;
using DRATELIO.Common.Extensions;

namespace DRATELIO.Common.Tests;

public class GenericExtensionsTests
{
    public class Source
    {
        public string? Name { get; set; }

        public int Kept { get; set; }

        public string OnlyInSource => "source";

        public List<int> Items { get; set; } = [];
    }

    public class Destination
    {
        public string? Name { get; set; }

        [DoNotCopy]
        public int Kept { get; set; }

        public string Items => "read-only";
    }

    [Fact]
    public void CopyPropertiesTo_CopiesMatchingWritablePropertiesAndSkipsDoNotCopy()
    {
        var destination = new Destination { Kept = 7 };

        new Source { Name = "copied", Kept = 1 }.CopyPropertiesTo(destination);

        Assert.Equal("copied", destination.Name);
        // DoNotCopy on the destination keeps 7 instead of the source's 1.
        Assert.Equal(7, destination.Kept);
        Assert.Equal("read-only", destination.Items);
    }

    [Fact]
    public void Copy_ReturnsNewObjectWithSameValuesShallow()
    {
        var source = new Source { Name = "n", Kept = 3, Items = [1, 2] };

        var copy = source.Copy();

        Assert.NotSame(source, copy);
        Assert.Equal(("n", 3), (copy.Name, copy.Kept));
        // The list is shared rather than duplicated, so the copy is shallow.
        Assert.Same(source.Items, copy.Items);
    }
}
