/*
 * Checks the Brametro records directly: MailFileInfo's file names, attachment list and Clear,
 * CConfiguration's enabled flag across Release and Init, CLogInfo's setters, and
 * Helpers.IsItVistaAndAbove. As the asserts expect, calls return 1 on success and 0 when they
 * refuse an argument.
 */
using System;
using Brametro;
using Xunit;

public class BrametroTests
{
    [Fact]
    public void MailFileInfoRefusesEmptyNamesKeepsAttachmentsInOrderAndClears()
    {
        MailFileInfo info = new MailFileInfo();
        Assert.Equal(1, info.SetFileName("a.msx"));
        // An empty or null name is refused with 0 and keeps the earlier name, as the next assert
        // on szFileName checks.
        Assert.Equal(0, info.SetFileName(""));
        Assert.Equal(0, info.SetMsgFileName(null));
        Assert.Equal("a.msx", info.szFileName);
        // An attachment with an empty original name is refused and not counted, which is why the
        // count below is 2 and not 3.
        Assert.Equal(0, info.AddAttachment("x.tmp", ""));
        Assert.Equal(1, info.AddAttachment("1.tmp", "one.doc"));
        Assert.Equal(1, info.AddAttachment("2.tmp", "two.doc"));
        Assert.Equal(2, info.Attachments.nCount);
        Assert.Equal("one.doc", info.Attachments.pHead.szOrgFileName);
        Assert.Equal("2.tmp", info.Attachments.pHead.pNext.szFileName);
        Assert.Same(info.Attachments.pHead.pNext, info.Attachments.pTail);

        // After Clear, a new attachment must become both head and tail with a count of 1, so Clear
        // has to reset the tail and count as well as the head.
        info.Clear();
        Assert.Equal("", info.szFileName);
        Assert.Null(info.Attachments.pHead);
        Assert.Equal(1, info.AddAttachment("3.tmp", "three.doc"));
        Assert.Equal(1, info.Attachments.nCount);
        Assert.Same(info.Attachments.pHead, info.Attachments.pTail);
    }

    [Fact]
    public void ConfigurationInitEnablesReleaseDisables()
    {
        CConfiguration config = new CConfiguration();
        Assert.Equal(1, config.bEnabled);
        config.szLogPath = "log";
        Assert.Equal(1, config.Release());
        Assert.Equal(0, config.bEnabled);
        Assert.Equal("", config.szLogPath);
        // A second Release still returns 1, so releasing an already released configuration must
        // not fail.
        Assert.Equal(1, config.Release());
        Assert.Equal(1, config.Init());
        Assert.Equal(1, config.bEnabled);
    }

    [Fact]
    public void LogInfoKeepsOldFileOnEmptyName()
    {
        CLogInfo log = new CLogInfo();
        log.SetLogFile("scan.log");
        log.SetLogFile("");
        log.SetLevel(3);
        Assert.Equal("scan.log", log.szLogFile);
        Assert.Equal(3, log.nLevel);
    }

    [Fact]
    public void IsItVistaAndAboveOnlyOnWindows()
    {
        // On any platform other than Windows the check must give 0.
        Assert.Equal(OperatingSystem.IsWindows() ? 1 : 0, Helpers.IsItVistaAndAbove());
    }
}
