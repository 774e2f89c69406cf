using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests
{
    [Fact]
    public void PlacingEveryCubeEndsTheRoundWithTimeAndBanner()
    {
        var play = new Play();
        play.Do("click startSingle", "click difficulty0", "wait 4");
        play.Place(0);
        play.Do("wait 1");
        Assert.True(play.gm.player[0].timeRecorded);
        Assert.True(play.Shown("win0"));
        Assert.Matches(@"^\d\d:\d\d$", play.Text(play.gm.finalTime[0]));
        Assert.True(play.Shown("newPoemGet"));
        Assert.True(File.Exists(Path.Combine(play.data, "totalClear")));
    }
}
