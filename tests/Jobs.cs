/*
 * Drives the example's scene from start to finish through the helpers in Game. Each test saves a
 * level, starts the scene, aims the stopped pizza, presses buttons by name and runs game time. It
 * then checks texts, panels, the tags of the pizza's children, saved prefs and console output.
 * Waits are picked just long enough for a knife, a panel or a delay to finish. Prefs live in a
 * fresh temporary file for each test, but static fields such as Spawner's ad counter carry over
 * from test to test.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// Levels of the example's scene: even entries are knife-throw levels (shields at places 0, 3, 6), odd entries
// tomato levels (tomatoes at 1, 4, 7, spikes at 0, 3, 6); every third uses the slice pizza (ice block at 2, its
// own shield at 5). Entry 0: one shield, 4 knives. Entry 1: one tomato, one spike, 3 knives.
public class Jobs : Game
{
    [Fact]
    public void Start_shows_the_saved_level_and_builds_its_pizza_after_0_7_seconds()
    {
        PlayerPrefs.SetInt("level", 4);
        Scene.Start();
        // At 0.6 s the text already shows saved level 4 plus one, "5", and Pizza is still false;
        // 0.2 s later entry 4's pizza exists with two hurdles and four knives.
        Engine.Run(0.6f);
        Assert.Equal("5", Manager.leveltext.text);
        Assert.False(Pizza);
        Engine.Run(0.2f);
        Assert.Equal(2, Count("Hurdle"));
        Assert.Equal("4", KnivesLeft);
    }

    [Fact]
    public void DeletePrefs_starts_over_and_IsLoadlevel_saves_the_level_it_plays()
    {
        // With deletePrefs the saved 4 is not used and the first level shows as "1"; loadLevel 7
        // then overrides the saved 4, shows "8", writes 7 back, and entry 7 has one tomato (tag
        // "Apple").
        Start(4, deletePrefs: true);
        Assert.Equal("1", Manager.leveltext.text);
        Start(4, loadLevel: 7);
        Assert.Equal("8", Manager.leveltext.text);
        Assert.Equal(7, PlayerPrefs.GetInt("level"));
        Assert.Equal(1, Count("Apple"));
    }

    [Fact]
    public void Fire_throws_the_selected_knife_up_until_it_sticks_and_shakes_the_camera()
    {
        Start(0);
        Aim(2);
        // Aim(2) sets the angle to 270 - 45 * 2 = 180 degrees, and the press runs only 0.04 s, so
        // the thrown knife is read early in its flight.
        Press("fire", 0.04f);
        GameObject knife = Spawner.instance.knifeClone;
        Assert.Equal("Knife0(Clone)", knife.name);
        Assert.Equal("3", KnivesLeft);
        float y = knife.transform.position.y;
        Transform camera = CameraShake.instance.transform;
        bool shook = false;
        // Frames are stepped one at a time so that a brief sideways shake of the camera is caught;
        // after 20 frames the camera must be back at x = 0.
        for (int frame = 0; frame < 20; frame++)
        {
            Engine.Frame();
            shook |= camera.position.x != 0;
        }
        Assert.True(knife.transform.position.y > y);
        Assert.Same(Pizza.transform, knife.transform.parent);
        Assert.True(shook);
        Assert.Equal(0f, camera.position.x);
    }

    [Fact]
    public void Sticking_every_knife_wins_8_to_11_cash_and_builds_the_next_level()
    {
        Start(0);
        // Entry 0 has one shield, at place 0, and four knives, so places 1, 2, 4 and 5 stick all
        // four; the last throw waits only 0.1 s to catch the slow motion at time scale 0.3.
        foreach (int place in new[] { 1, 2, 4 }) Fire(place);
        Fire(5, 0.1f);
        Assert.Equal(0.3f, Time.timeScale);
        // 0.6 s later speed is back to 1, the pizza is gone for the slice animation, 8 to 11 cash
        // is won and level 1 is saved; the next pizza is built only after 3 s more.
        Engine.Run(0.6f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Pizza);
        Assert.True(Manager.DestructSlicesAnimation.activeSelf);
        Assert.InRange(PlayerPrefs.GetInt("Cash"), 8, 11);
        Assert.Equal(1, PlayerPrefs.GetInt("level"));
        Engine.Run(3);
        Assert.False(Manager.DestructSlicesAnimation.activeSelf);
        Assert.Equal("2", Manager.leveltext.text);
        Assert.Equal(1, Count("Apple"));
    }

    [Fact]
    public void A_knife_through_the_last_tomato_collects_it_and_wins()
    {
        // The tomato of entry 1 is at place 1, so one throw collects it: cash shows "1", level 2
        // is saved, and 3 s later the text reads "3".
        Start(1);
        Fire(1);
        Assert.Equal("1", Cash);
        Assert.Equal(2, PlayerPrefs.GetInt("level"));
        Engine.Run(3);
        Assert.Equal("3", Manager.leveltext.text);
    }

    [Fact]
    public void Out_of_knives_with_a_tomato_left_is_a_miss_and_try_again_refills_the_knives()
    {
        Start(1);
        // Places 2, 3 and 5 avoid the tomato at 1 and the spike at 0, so entry 1's three knives
        // all stick and the tomato is left.
        foreach (int place in new[] { 2, 3, 5 }) Fire(place);
        Assert.Equal("You missed tomato.", Message);
        Assert.True(UI_Manager.instance.ContinuePanal.activeSelf);
        GameObject last = Spawner.instance.knifeClone;
        // With no knives left, fire throws nothing and the last clone stays the same; the 1.5 s
        // wait after no thanks lets try again come up.
        Press("fire");
        Assert.Same(last, Spawner.instance.knifeClone);
        Press("nothanks", 1.5f);
        Press("tryagain");
        Assert.Equal("3", KnivesLeft);
    }

    [Theory]
    [InlineData(0, 0, "You must hit pizza.")]
    [InlineData(5, 5, "You must hit food.")]
    [InlineData(1, 0, "Don't hit spikes.")]
    public void A_crash_shows_its_message_and_the_continue_panel_half_a_second_later(int level, int place, string message)
    {
        // Each row fires at what lies at that place: entry 0's shield, the slice pizza's own
        // shield at place 5 of entry 5, or entry 1's spike.
        Start(level);
        Fire(place, 0.3f);
        Assert.Equal(message, Message);
        Assert.False(UI_Manager.instance.FireBtn.activeSelf);
        Assert.False(UI_Manager.instance.ContinuePanal.activeSelf);
        Engine.Run(0.5f);
        Assert.True(UI_Manager.instance.ContinuePanal.activeSelf);
    }

    [Fact]
    public void A_knife_into_a_stuck_knife_is_wasted()
    {
        Start(0);
        // The second knife at place 2 meets the one already stuck there.
        Fire(2);
        Fire(2);
        Assert.Equal("You wasted knifes.", Message);
        Assert.True(UI_Manager.instance.ContinuePanal.activeSelf);
    }

    [Fact]
    public void No_thanks_ends_the_game_and_try_again_gives_the_lost_knife_back()
    {
        Start(0);
        // The shield at place 0 costs a knife; try again restores all four, clears the message and
        // shows fire.
        Fire(0);
        Press("nothanks", 1.5f);
        Assert.True(Manager.GameOver_UI.activeSelf);
        Assert.True(Manager.Smilyface.activeSelf);
        Press("tryagain");
        Assert.Equal("4", KnivesLeft);
        Assert.Equal("", Message);
        Assert.True(UI_Manager.instance.FireBtn.activeSelf);
    }

    [Fact]
    public void Continue_with_a_video_resumes_play_first_through_Chartboost_then_Unity_Ads()
    {
        Start(0);
        // Game redirects Console into output, which shows the network behind each video:
        // Chartboost the first time, Unity Ads the second, each bringing the knives back to 4.
        Fire(0);
        Press("continue");
        Press("watch");
        Assert.Contains("[Chartboost]", output.ToString());
        Assert.False(UI_Manager.instance.ContinuePanal.activeSelf);
        Assert.Equal("4", KnivesLeft);
        Fire(0);
        Press("continue");
        Press("watch");
        Assert.Contains("[Unity Ads]", output.ToString());
        Assert.True(UI_Manager.instance.FireBtn.activeSelf);
    }

    [Fact]
    public void Skip_level_with_a_video_builds_the_next_level()
    {
        Start(0);
        Fire(0);
        Press("nothanks", 1.5f);
        // The 2 s wait covers the skip; "2" and one tomato show that entry 1 is built, and the
        // missed tomato after three throws confirms it.
        Press("skiplevel", 2);
        Assert.False(Manager.GameOver_UI.activeSelf);
        Assert.Equal("2", Manager.leveltext.text);
        Assert.Equal(1, Count("Apple"));
        foreach (int place in new[] { 2, 3, 5 }) Fire(place);
        Assert.Equal("You missed tomato.", Message);
    }

    [Fact]
    public void A_video_gives_10_cash_from_the_plus_sign_the_shop_and_the_in_app_popup()
    {
        Start(0);
        // The plus sign hides the pizza while the cash panel is open; each video then adds 10 (10,
        // 20, 30), the coin sound plays only from the shop, and the popup closes after freecash.
        Press("plus");
        Assert.False(Pizza.activeSelf);
        Press("getcash");
        Assert.True(Pizza.activeSelf);
        Assert.Equal("10", Cash);
        Assert.False(ShopControlScript.instance.Coinsound.isPlaying);
        Press("shopcash");
        Assert.Equal("20", Cash);
        Assert.True(ShopControlScript.instance.Coinsound.isPlaying);
        Press("freecash");
        Assert.Equal("30", Cash);
        Assert.False(ShopControlScript.instance.PopupWatchVideo.activeSelf);
    }

    [Fact]
    public void With_no_video_ready_each_place_shows_its_own_panel()
    {
        Start(0);
        // With NoFill set, each place opens its own error panel instead of paying, so cash stays 0
        // throughout.
        AdStandIns.NoFill = true;
        Press("plus");
        Press("getcash");
        Assert.True(UI_Manager.instance.rewardedvideoError.gameObject.activeInHierarchy);
        Press("closecash");
        Assert.True(Pizza.activeSelf);
        Press("shopcash");
        Assert.True(ShopControlScript.instance.rewardedvideoError.gameObject.activeInHierarchy);
        Press("freecash");
        Assert.True(ShopControlScript.instance.ErrorPopUp.activeSelf);
        Fire(0);
        Press("continue");
        Press("watch");
        Assert.True(Manager.rewardedvideopanal.activeSelf);
        Press("closevideo");
        Press("nothanks", 1.5f);
        Press("skiplevel");
        Assert.True(Manager.videoOnnextlevel.activeSelf);
        Press("closeskip");
        // Once the panel is closed its button is gone, so Scene.Press returns this message instead
        // of the null that Press in Game asserts.
        Assert.Equal("closeskip: videoOnnextlevel is not on screen", Scene.Press("closeskip"));
        Assert.Equal(0, PlayerPrefs.GetInt("Cash"));
        Press("tryagain");
        AdStandIns.NoFill = false;
        Fire(0);
        Press("continue");
        Press("watch");
        Assert.Equal("4", KnivesLeft);
        Assert.True(UI_Manager.instance.FireBtn.activeSelf);
    }

    [Fact]
    public void A_win_with_50_cash_pauses_to_unlock_and_select_the_next_knife()
    {
        // The 49 saved plus 1 for the tomato makes 50. The unlock popup then shows with cash "0"
        // and bow sprite 1 selected, and the level stays at "2" until unlock is pressed.
        PlayerPrefs.SetInt("Cash", 49);
        Start(1);
        Fire(1);
        Engine.Run(3);
        Assert.True(ShopControlScript.instance.Unlock_PopUp.activeSelf);
        Assert.Equal("0", Cash);
        Assert.Equal("2", Manager.leveltext.text);
        Assert.True(Spawner.instance.BowSprite[1].activeSelf);
        Assert.False(Spawner.instance.BowSprite[0].activeSelf);
        Press("unlock", 2);
        Assert.Equal("3", Manager.leveltext.text);
        // The next throw uses Knife1 instead of Knife0.
        Fire(1);
        Assert.Equal("Knife1(Clone)", Spawner.instance.knifeClone.name);
    }

    [Fact]
    public void The_interstitial_shows_at_the_end_of_a_game_after_the_countdown_unless_ads_are_removed()
    {
        Start(0);
        // Running 5 s first lets the countdown end, so ending the game shows the AdMob
        // interstitial; with Remove_ads set to 1 the same steps print nothing from AdMob.
        Engine.Run(5);
        Fire(0);
        Press("nothanks", 1.5f);
        Assert.Contains("[AdMob] interstitial shown", output.ToString());
        output.GetStringBuilder().Clear();
        PlayerPrefs.SetInt("Remove_ads", 1);
        Start(0);
        Engine.Run(5);
        Fire(0);
        Press("nothanks", 1.5f);
        Assert.DoesNotContain("[AdMob]", output.ToString());
    }

    [Fact]
    public void Every_third_game_that_ends_before_the_countdown_shows_the_interstitial()
    {
        // Adcounter is a private static field that keeps its value from earlier tests, so it is
        // reset by reflection. The check at the top of each pass shows that games one and two,
        // ended before the countdown, print no ad, and only the third does.
        typeof(Spawner).GetField("Adcounter", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        for (int game = 1; game <= 3; game++)
        {
            Assert.DoesNotContain("[AdMob]", output.ToString());
            Start(0);
            Fire(0);
            Press("nothanks", 1.5f);
        }
        Assert.Contains("[AdMob] interstitial shown", output.ToString());
    }

    [Fact]
    public void The_saved_pizza_skin_picks_the_pizza_and_the_slices()
    {
        // Skin 1 picks both the Pizza1 clone and the Slices1 sprite.
        PlayerPrefs.SetInt("Pizza", 1);
        Start(0);
        Assert.Equal("Pizza1(Clone)", Pizza.name);
        Assert.Equal("Slices1", Spawner.instance.Slices[0].GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void The_ice_block_freezes_for_5_seconds_and_keeps_only_the_knives_near_the_pizza()
    {
        // Place 2 of entry 2 is the ice block: hitting it adds one Freeze child and shows the
        // timer, and a knife thrown during the freeze rides the pizza with its collider off.
        Start(2);
        Fire(2);
        Assert.Equal(1, Count("Freeze"));
        Assert.True(Manager.timecounter.gameObject.activeSelf);
        Fire(1);
        GameObject riding = Spawner.instance.knifeClone;
        Assert.Same(Pizza.transform, riding.transform.parent);
        Assert.False(riding.GetComponent<PolygonCollider2D>().enabled);
        // 5.5 s after the ice is hit, the timer and the Freeze child are gone, the collider is
        // back, and one knife is counted in AgainAdd_knifeCounter.
        Engine.Run(3.5f);
        Assert.False(Manager.timecounter.gameObject.activeSelf);
        Assert.Equal(0, Count("Freeze"));
        Assert.True(riding.GetComponent<PolygonCollider2D>().enabled);
        Assert.Equal(1, Spawner.instance.AgainAdd_knifeCounter);
    }

    [Fact]
    public void Running_out_of_knives_during_the_freeze_settles_it_at_once()
    {
        // The throws at 1, 4 and 7 use up the knives while frozen, and the freeze is cleared at
        // once rather than after its 5 s.
        Start(2);
        Fire(2);
        Fire(1);
        Fire(4);
        Fire(7, 1.5f);
        Assert.Equal("Avoid hitting shield.", Message);
        Assert.False(Manager.timecounter.gameObject.activeSelf);
        Assert.Equal(0, Count("Freeze"));
    }

    [Fact]
    public void The_pizza_turns_one_way_for_4_to_6_seconds_then_the_other_way()
    {
        Start(0);
        // Turn returns the rounded change in angle over one second of game time: 60, 90 or 120
        // degrees at first, and 80 or 110 degrees the other way 4.8 s later.
        double Turn()
        {
            float from = Pizza.transform.rotation.eulerAngles.z;
            Engine.Run(1);
            return Math.Round(Pizza.transform.rotation.eulerAngles.z - from);
        }
        Assert.Contains(Turn(), new[] { 60.0, 90, 120 });
        Engine.Run(4.8f);
        Assert.Contains(-Turn(), new[] { 80.0, 110 });
    }

    [Fact]
    public void The_slice_pizza_puts_its_own_hurdle_at_its_point_turning_with_it()
    {
        Start(2);
        // ObjPoints[0] is a child of the pizza, and the last hurdle added stays within 0.001 of it
        // after a second of turning.
        Transform point = Pizza.GetComponent<Hurdles>().ObjPoints[0].transform;
        Transform hurdle = Pizza.transform.GetChild(Pizza.transform.childCount - 1);
        Engine.Run(1);
        Assert.Equal("Hurdle", hurdle.tag);
        Assert.True(Vector3.Distance(point.position, hurdle.position) < 0.001f);
        Assert.Same(Pizza.transform, point.parent);
    }

    [Fact]
    public void Winning_the_last_level_saves_98_and_plays_on_after_it()
    {
        // Places 1 and 4 collect the tomatoes. After the win, 98 is saved while levelCounter reads
        // 99, and the next pizza again has two tomatoes.
        Start(99);
        Fire(1);
        Fire(4);
        Engine.Run(3);
        Assert.Equal(98, PlayerPrefs.GetInt("level"));
        Assert.Equal(99, Manager.levelCounter);
        Assert.Equal(2, Count("Apple"));
    }

    [Fact]
    public void Restart_reloads_the_scene_at_the_saved_level_and_Home_loads_scene_0()
    {
        Start(3);
        GameManager first = Manager;
        // Taps are screen points: (100, 50) restarts with a new GameManager at the saved 3, shown
        // as "4", and (20, 50) goes home to scene 0.
        Engine.Tap(new Vector2(100, 50));
        Engine.Run(1);
        Assert.NotSame(first, Manager);
        Assert.Equal("4", Manager.leveltext.text);
        Fire(2);
        Assert.Equal("3", KnivesLeft);
        GameManager second = Manager;
        Engine.Tap(new Vector2(20, 50));
        Engine.Run(1);
        Assert.NotSame(second, Manager);
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void Clicking_the_new_game_object_asks_for_scene_6_which_the_build_lacks()
    {
        Start(0);
        GameManager manager = Manager;
        // Click returns true for the object named NewGame; loading scene 6 fails with a console
        // message, and the same GameManager stays.
        Assert.True(Engine.Click("NewGame"));
        Engine.Run(1);
        Assert.Contains("Scene 6 couldn't be loaded", output.ToString());
        Assert.Same(manager, Manager);
    }
}
