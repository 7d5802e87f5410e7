/*
 * Checks the entity rules on small built entities: attributes combine modifiers and hold one child
 * per listed damage type, traits add and take back modifiers and abilities, and augments change a
 * single entity's ability. Each test calls Host.Start first, and NewEntity builds a fresh player
 * entity from a template held in memory.
 */
using System.Collections.Generic;
using UnityEngine;
using VelmeLio.Combat;
using VelmeLio.DataObjects;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using Xunit;
using Attribute = VelmeLio.Entity.Attribute;

/// <summary>The rules exploration rests on: attributes, traits, abilities.</summary>
public class RulesTests
{
    static BaseEntity NewEntity()
    {
        // The template holds only a Burn resistance of 3 and empty trait and ability arrays, so
        // nothing is granted before a test acts.
        var template = ScriptableObject.CreateInstance<CharacterTemplate>();
        template.Attributes = new CharacterTemplate.CharacterAttributes
        {
            Resistances = new[] { new CharacterTemplate.CharacterAttributes.DamageResistanceValue(DamageType.Burn, 3) }
        };
        template.Traits = new TraitData[0];
        template.Abilities = new AbilityData[0];
        return BaseEntity.CreateEntity(template, Faction.PLAYER);
    }

    [Fact]
    public void AttributeAppliesMultipliersThenAdditionsAndKeepsChildrenByKey()
    {
        Host.Start();
        var a = new Attribute(AttributeData.Loader.Instance.GetData("attribute/fighting"), 10,
            RoundableFloat.RoundingMode.Trunc, 0, RoundableFloat.DefaultFormat.Number);
        int changes = 0;
        a.OnDataChanged += x => changes++;
        var m = new Attribute.Modifier(1.5f, -2);
        a.UpdateModifier(m);
        a.UpdateModifier(new Attribute.Modifier(2, 1));
        // Multipliers are applied before additions: 10 × 1.5 × 2 = 30, then −2 + 1 brings it to
        // 29.
        Assert.Equal(29, a.Value.Integer);

        m.addition = 0;
        // Passing the same modifier object again replaces its earlier effect instead of stacking
        // it: 30 + 0 + 1 = 31. Each of the three updates raises OnDataChanged once.
        a.UpdateModifier(m);
        Assert.Equal(31, a.Value.Integer);
        Assert.Equal(3, changes);

        var resistance = NewEntity().Characteristics.GetAttribute("attribute/resistance");
        Attribute burn = resistance.GetChild((int)DamageType.Burn);
        // The template's Burn value of 3 shows as 30%, and a damage type the template doesn't list
        // has no child.
        Assert.Equal("30%", burn.Value.ToString().Replace(" ", ""));
        Assert.Null(resistance.GetChild((int)DamageType.Poison));
    }

    [Fact]
    public void TraitOnAppliesModifiersAndGrantsAbilitiesAndOffUndoesOnlyThat()
    {
        Host.Start();
        Characteristics c = NewEntity().Characteristics;
        var changes = new List<string>();
        c.OnTraitChanged += (ch, t, on) => changes.Add(t.Name + on);

        c.SetTrait("Brawler", true);
        Assert.Equal(17, c.GetAttribute("attribute/fighting").Value.Integer);
        Assert.NotNull(c.GetAbility("Slash"));
        // GetTraitCount counts only the listed names the entity holds, so Keen adds nothing here.
        Assert.Equal(1, c.GetTraitCount(new[] { "Brawler", "Keen" }));

        c.SetTrait("Brawler", false);
        Assert.Equal(10, c.GetAttribute("attribute/fighting").Value.Integer);
        Assert.Null(c.GetAbility("Slash"));
        Assert.Equal(new[] { "BrawlerTrue", "BrawlerFalse" }, changes);

        c.AddAbility(CombatAbilityData.Loader.Instance.GetData("Slash"));
        // An ability added directly survives the trait being switched on and off, because
        // switching the trait off takes back only what the trait granted.
        c.SetTrait("Brawler", true);
        c.SetTrait("Brawler", false);
        Assert.NotNull(c.GetAbility("Slash"));

        // A trait is negative by its additions, rounded half up, and its multipliers, rounded.
        bool Negative(float multiplier, float addition)
        {
            var t = ScriptableObject.CreateInstance<TraitData>();
            t.attributeModifiers = new[] { new TraitData.AttributeModifier { modifier = new Attribute.Modifier(multiplier, addition) } };
            return t.isNegativeTrait;
        }
        Assert.True(Negative(1, -1));
        // A multiplier below 1 marks the trait negative even when its addition is positive.
        Assert.True(Negative(0.8f, 1));
    }

    [Fact]
    public void AugmentChangesOnlyTheEntitysCopyAndRemovalUndoesIt()
    {
        Host.Start();
        BaseEntity e = NewEntity();
        CombatAbilityData slash = CombatAbilityData.Loader.Instance.GetData("Slash");
        Ability ability = e.Characteristics.AddAbility(slash);
        var flaming = Resources.Load<CombatAbilityAugment>("Data/Abilities/Augments/Flaming");

        e.AddAbilityAugment(flaming);
        Assert.Equal("Slash (Flaming)", ability.ShortDesc);
        Assert.Equal("Slash", slash.ShortDesc);
        // Only the entity's own ability is renamed, and the shared Slash data keeps its name. A
        // blank augment made by CreateInstance is refused with false.
        Assert.False(ability.Augment(ScriptableObject.CreateInstance<CombatAbilityAugment>()));

        e.RemoveAbilityAugment(flaming);
        Assert.Equal("Slash", ability.ShortDesc);
        Assert.Empty(((CombatAbilityData)ability.Data).ActiveAugments);
    }
}
