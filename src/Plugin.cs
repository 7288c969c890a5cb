using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using System;
using System.Reflection;
using UnityEngine;

namespace RelevantCookingSkill
{
    // Makes food matter again: its strength scales with the cooking skill,
    // applied to the totals from Player.GetTotalFoodValue.
    [BepInPlugin(Guid, "RelevantCookingSkill", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        public const string Guid = "com.relevantcookingskill.RelevantCookingSkill";

        // Skill ids live in the game (SkillType.Cooking = 105), not in mod code.
        private const int CookingSkillId = 105;

        // Settings
        internal static ConfigEntry<bool> Enabled;
        internal static ConfigEntry<bool> ScaleHealth;
        internal static ConfigEntry<bool> ScaleStamina;
        internal static ConfigEntry<bool> ScaleEitr;
        internal static ConfigEntry<bool> PastLevel100;
        internal static ConfigEntry<float> BonusAtLevel100;
        internal static ConfigEntry<float> BonusAtLevel0;

        // Cooking skill is read through Character.GetSkillFactor by reflection.
        private static MethodInfo _getSkillFactor;
        private static object _cookingSkill;

        private void Awake()
        {
            Enabled = Config.Bind("General", "Enabled", true,
                "Turn the cooking skill food multiplier on or off.");
            BonusAtLevel0 = Config.Bind("Multiplier", "BonusAtLevel0", 0f,
                "Extra food strength at Cooking 0, as a fraction. 0 = vanilla values, 0.1 = +10%, -0.2 = 20% weaker.");
            BonusAtLevel100 = Config.Bind("Multiplier", "BonusAtLevel100", 0.5f,
                "Extra food strength at Cooking 100, as a fraction. 0.5 = +50%. The bonus rises "
                + "in a straight line between the level 0 and level 100 values.");
            PastLevel100 = Config.Bind("Multiplier", "AllowPastLevel100", false,
                "If another mod lets Cooking go past 100, keep growing the bonus past it. "
                + "Off: the bonus stops at level 100.");
            ScaleHealth = Config.Bind("Applies To", "Health", true, "Scale the health food gives.");
            ScaleStamina = Config.Bind("Applies To", "Stamina", true, "Scale the stamina food gives.");
            ScaleEitr = Config.Bind("Applies To", "Eitr", true, "Scale the eitr food gives.");

            var player = AccessTools.TypeByName("Player");
            var character = AccessTools.TypeByName("Character");
            var getTotal = player == null ? null : AccessTools.Method(player, "GetTotalFoodValue");
            _getSkillFactor = character == null ? null : AccessTools.Method(character, "GetSkillFactor");
            // Returning before patching means the postfix never runs with a null _getSkillFactor.
            if (getTotal == null || _getSkillFactor == null)
            {
                Logger.LogError("Could not find Player.GetTotalFoodValue / Character.GetSkillFactor; the game may have changed. Mod inactive.");
                return;
            }

            // The game's skill enum is only known at runtime, so build the
            // cooking value from its parameter type by reflection.
            _cookingSkill = Enum.ToObject(_getSkillFactor.GetParameters()[0].ParameterType, CookingSkillId);
            var harmony = new Harmony(Guid);
            // __0, __1 and __2 bind to the patched method's first three parameters by position, so
            // those are taken as health, stamina and eitr in that order.
            harmony.Patch(getTotal, postfix: new HarmonyMethod(typeof(Plugin), nameof(FoodTotalsPostfix)));
            Logger.LogInfo("RelevantCookingSkill loaded.");
        }

        // Scales the health, stamina and eitr totals returned through the
        // patched method's out parameters.
        public static void FoodTotalsPostfix(object __instance, ref float __0, ref float __1, ref float __2)
        {
            if (!Enabled.Value)
            {
                return;
            }
            float multiplier = Multiplier(__instance);
            // A multiplier of exactly 1, as with both bonuses at 0, leaves the game's values
            // untouched.
            if (multiplier == 1f)
            {
                return;
            }
            if (ScaleHealth.Value)
            {
                __0 *= multiplier;
            }
            if (ScaleStamina.Value)
            {
                __1 *= multiplier;
            }
            if (ScaleEitr.Value)
            {
                __2 *= multiplier;
            }
        }

        private static float Multiplier(object player)
        {
            // The unboxing cast needs GetSkillFactor to return exactly float.
            var factor = (float)_getSkillFactor.Invoke(player, new object[] { _cookingSkill });
            // Factor 1 stands for level 100. Negative factors always become 0; values above 1 are
            // kept only when PastLevel100 is on, so factor 1.5 with defaults gives multiplier
            // 1.5, and 1.75 with it on.
            factor = PastLevel100.Value ? Math.Max(0f, factor) : Math.Min(1f, Math.Max(0f, factor));
            // Straight line between the two settings. Defaults 0 and 0.5 with factor 0.4 give
            // bonus 0.2, so multiplier 1.2.
            var bonus = BonusAtLevel0.Value + (BonusAtLevel100.Value - BonusAtLevel0.Value) * factor;
            // Keeps food from ever taking values away: a bonus of -1.5 gives 0, not -0.5.
            return Math.Max(0f, 1f + bonus);
        }
    }
}
