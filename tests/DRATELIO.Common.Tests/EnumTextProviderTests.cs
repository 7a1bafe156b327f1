/*
 * Checks how enum members get display texts. A ToText attribute holding a literal is read first.
 * Next comes one naming a static or instance property on another type. After that, a mapping
 * registered per enum type through EnumTextProvider, and last a caller's fallback. Each enum below
 * isolates one of these cases.
 */
using DRATELIO.Common.Attributes;
using DRATELIO.Common.Utils;

namespace DRATELIO.Common.Tests;

// EnumTextProvider keeps one static dictionary, so each test registers its own enum type.
public class EnumTextProviderTests
{
    public class TextSource
    {
        public static string Static => "from static";

        public string Instance => "from instance";
    }

    private enum Attributed
    {
        [ToText("literal")] Literal,
        [ToText(typeof(TextSource), nameof(TextSource.Static))] Static,
        [ToText(typeof(TextSource), nameof(TextSource.Instance))] Instance,
        /// <summary>
        /// TextSource has no "Missing" property. The test at the end expects the failure only when
        /// the text is read.
        /// </summary>
        [ToText(typeof(TextSource), "Missing")] WrongProperty,
    }

    private enum Mapped
    {
        /// <summary>
        /// This member has both an attribute and a registered mapping, to show which one wins.
        /// </summary>
        [ToText("attribute")] WithAttribute,
        Plain,
    }

    private enum Unmapped
    {
        Plain,
    }

    private enum Registered
    {
        Plain,
    }

    [Fact]
    public void ToText_ReadsLiteralStaticAndInstanceTexts()
    {
        Assert.Equal("literal", Attributed.Literal.ToText());
        Assert.Equal("from static", Attributed.Static.ToText());
        Assert.Equal("from instance", Attributed.Instance.ToText());
    }

    [Fact]
    public void GetText_PrefersAttributeThenMappingThenNullValue()
    {
        EnumTextProvider.RegisterEnumTexts<Mapped>(m => "mapped " + m);

        Assert.Equal("attribute", EnumTextProvider.GetText(Mapped.WithAttribute, "none"));
        Assert.Equal("mapped Plain", EnumTextProvider.GetText(Mapped.Plain, "none"));
        Assert.Equal("none", EnumTextProvider.GetText(Unmapped.Plain, "none"));
        // A null value gives null, not the fallback.
        Assert.Null(EnumTextProvider.GetText(null, "none"));
    }

    [Fact]
    public void RegisterEnumTexts_SecondRegistrationThrowsUnlessOverridden()
    {
        EnumTextProvider.RegisterEnumTexts<Registered>(_ => "first");

        // A repeat registration throws and leaves the first mapping in place.
        Assert.Throws<InvalidOperationException>(() => EnumTextProvider.RegisterEnumTexts<Registered>(_ => "second"));
        Assert.Equal("first", Registered.Plain.ToText());

        // With the override flag the mapping is replaced.
        EnumTextProvider.RegisterEnumTexts<Registered>(_ => "second", overrideExistingMapping: true);
        Assert.Equal("second", Registered.Plain.ToText());
    }

    [Fact]
    public void ToText_WrongPropertyNameThrowsWhenRead()
    {
        Assert.Throws<ArgumentNullException>(() => Attributed.WrongProperty.ToText());
    }
}
