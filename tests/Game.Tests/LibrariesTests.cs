using ArabicSupport;
using Xunit;

public class LibrariesTests
{
    [Fact]
    public void ArabicFixer_ShapesLettersByNeighboursAndReversesForDisplay()
    {
        // سلام: initial sin, lam-alef final ligature, isolated mim; reversed for display.
        Assert.Equal("\uFEE1\uFEFC\uFEB3", ArabicFixer.Fix("\u0633\u0644\u0627\u0645"));
    }

    [Fact]
    public void ArabicFixer_MedialFormsHinduDigitsAndLatinRuns()
    {
        // بيت 12 ok: initial ba, medial ya, final ta; digits become Hindu digits and keep their reading order.
        Assert.Equal("ok \u0661\u0662 \uFE96\uFEF4\uFE91", ArabicFixer.Fix("\u0628\u064A\u062A 12 ok"));
        Assert.Equal("ok 12 \uFE96\uFEF4\uFE91", ArabicFixer.Fix("\u0628\u064A\u062A 12 ok", false, false));
    }

    [Fact]
    public void ArabicFixer_DropsTashkeelUnlessShown()
    {
        // كَتَبَ
        string word = "\u0643\u064E\u062A\u064E\u0628\u064E";
        Assert.Equal("\uFE90\uFE98\uFEDB", ArabicFixer.Fix(word, false, false));
        Assert.Equal("\u064E\uFE90\u064E\uFE98\u064E\uFEDB", ArabicFixer.Fix(word, true, false));
    }
}
