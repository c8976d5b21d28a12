/*
 * Samples the loading percentage every 0.02 s while canvas_loading exists, capped at 20 samples so
 * the loop always ends. It then requires the first value to be 40–59, the last to be 100% and
 * obj_common to carry a Menu.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheLoadingBarStartsBetween40And59AndReaches100BeforeTheMenuOpens()
    {
        using (Game g = new Game(false))
        {
            g.Wait(0.02f);
            Text percent = g.Get<Text>("txt_loading_percent");
            List<string> shown = new List<string> { percent.text };
            while (g.Find("canvas_loading") != null && shown.Count < 20)
            {
                g.Wait(0.02f);
                shown.Add(percent.text);
            }
            Assert.InRange(int.Parse(shown[0].TrimEnd('%')), 40, 59);
            Assert.Equal("100%", shown[shown.Count - 1]);
            Assert.NotNull(g.Find("obj_common").GetComponent<Menu>());
        }
    }
}
