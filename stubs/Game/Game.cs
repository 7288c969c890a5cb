// Stand-in for the game: a player with a cooking level and the foods eaten, and the host's part
// of loading the plug-in as the mod loader does. Not the real game.
using RelevantCookingSkill;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

public class Skills
{
    public enum SkillType
    {
        Cooking = 105,
    }
}

public class Character
{
    public readonly Dictionary<Skills.SkillType, float> SkillLevels = new();

    public float GetSkillFactor(Skills.SkillType skill) => SkillLevels.GetValueOrDefault(skill) / 100f;
}

public class Player : Character
{
    public readonly List<(float Health, float Stamina, float Eitr)> Foods = new();

    public void GetTotalFoodValue(out float hp, out float stamina, out float eitr)
    {
        hp = stamina = eitr = 0f;
        foreach (var food in Foods)
        {
            hp += food.Health;
            stamina += food.Stamina;
            eitr += food.Eitr;
        }
    }
}

public static class Game
{
    // Arguments: the cooking level, then each food as health,stamina,eitr.
    public static void Main(string[] args)
    {
        var player = new Player();
        player.SkillLevels[Skills.SkillType.Cooking] = float.Parse(args[0], CultureInfo.InvariantCulture);
        foreach (var food in args.Skip(1))
        {
            var values = food.Split(',').Select(value => float.Parse(value, CultureInfo.InvariantCulture)).ToArray();
            player.Foods.Add((values[0], values[1], values[2]));
        }
        LoadPlugin();
        player.GetTotalFoodValue(out var hp, out var stamina, out var eitr);
        Console.WriteLine($"health {hp}, stamina {stamina}, eitr {eitr}");
    }

    // The engine creates the plug-in and calls its private Awake.
    public static void LoadPlugin()
    {
        typeof(Plugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new Plugin(), null);
    }
}
