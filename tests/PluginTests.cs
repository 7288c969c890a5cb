/*
 * Checks the totals a player gets from one fixed food once the plug-in is loaded. A static
 * constructor loads the plug-in once, and each test changes the plug-in's shared static settings.
 * xUnit calls Dispose after each test, which sets those settings back, so one test's changes don't
 * reach the next.
 */
using RelevantCookingSkill;
using System;
using Xunit;

public class PluginTests : IDisposable
{
    // Awake patches the game once for the whole run, as the game stand-in loads it.
    static PluginTests() => Game.LoadPlugin();

    public void Dispose()
    {
        Plugin.Enabled.Value = Plugin.ScaleHealth.Value = Plugin.ScaleStamina.Value = Plugin.ScaleEitr.Value = true;
        Plugin.PastLevel100.Value = false;
        Plugin.BonusAtLevel0.Value = 0f;
        Plugin.BonusAtLevel100.Value = 0.5f;
    }

    // One food of 10 health, 20 stamina and 30 eitr, eaten at the given cooking level.
    private static void Expect(float cooking, float health, float stamina, float eitr)
    {
        var player = new Player();
        player.SkillLevels[Skills.SkillType.Cooking] = cooking;
        player.Foods.Add((10f, 20f, 30f));
        player.GetTotalFoodValue(out var hp, out var st, out var ei);
        Assert.Equal((health, stamina, eitr), (MathF.Round(hp, 3), MathF.Round(st, 3), MathF.Round(ei, 3)));
    }

    /// <summary>
    /// With a bonus of 0 at level 0 and 0.5 at level 100, level 40 expects a factor of 1 + 0.4 ×
    /// 0.5 = 1.2, so 10, 20, 30 become 12, 24, 36.
    /// </summary>
    [Fact]
    public void Loaded_plugin_scales_food_with_cooking_skill() => Expect(40, 12, 24, 36);

    [Fact]
    public void Skill_factor_is_clamped_to_0_and_to_1_unless_past_level_100_is_allowed()
    {
        // Level −50 counts as 0 and level 150 as 100, giving a factor of 1.5. Once PastLevel100 is
        // on, level 150 expects 1 + 1.5 × 0.5 = 1.75.
        Expect(-50, 10, 20, 30);
        Expect(150, 15, 30, 45);
        Plugin.PastLevel100.Value = true;
        Expect(150, 17.5f, 35, 52.5f);
    }

    [Fact]
    public void Bonus_runs_in_a_straight_line_and_never_takes_food_below_zero()
    {
        // At level 50, a bonus running from −0.2 to 0.3 expects −0.2 + 0.5 × 0.5 = 0.05, a factor
        // of 1.05. A bonus of −1.5 at level 0 must give 0, not negative food.
        Plugin.BonusAtLevel0.Value = -0.2f;
        Plugin.BonusAtLevel100.Value = 0.3f;
        Expect(50, 10.5f, 21, 31.5f);
        Plugin.BonusAtLevel0.Value = -1.5f;
        Expect(0, 0, 0, 0);
    }

    [Fact]
    public void Each_switch_off_leaves_the_game_values()
    {
        Plugin.Enabled.Value = false;
        Expect(40, 10, 20, 30);
        Plugin.Enabled.Value = true;
        Plugin.ScaleHealth.Value = false;
        Expect(40, 10, 24, 36);
        Plugin.ScaleHealth.Value = true;
        Plugin.ScaleStamina.Value = false;
        Expect(40, 12, 20, 36);
        Plugin.ScaleStamina.Value = true;
        Plugin.ScaleEitr.Value = false;
        Expect(40, 12, 24, 30);
    }
}
