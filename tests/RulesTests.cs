using System.Collections.Generic;
using CalviLix.LevelGeneration;
using CalviLix.LevelGeneration.DataObjects;
using UnityEngine;
using VelmeLio.Combat;
using VelmeLio.DataObjects;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Scripts;
using Xunit;
using Attribute = VelmeLio.Entity.Attribute;

/// <summary>The rules the exploration jobs rest on: turns, attributes, traits, abilities, level layout.</summary>
public class RulesTests
{
    static BaseEntity NewEntity()
    {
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
    public void TurnsGoToTheLowestTimeOneAFrameWithTiesInArrivalOrder()
    {
        Host.Start();
        var log = new List<string>();
        foreach (var (name, tu) in new[] { ("a", 30), ("b", 10), ("c", 25) })
        {
            var actor = new GameObject(name).AddComponent<Actor>();
            actor.Entity = NewEntity();
            actor.OnTurnStart += () =>
            {
                log.Add(name + TurnDirector.TurnTime);
                TurnDirector.Instance.FinishTurn(actor, tu);
            };
        }
        Host.Frames(1);

        TurnDirector.Begin();
        Assert.Equal(new[] { "a0" }, log);
        Host.Frames(6);

        Assert.Equal(new[] { "a0", "b0", "c0", "b10", "b20", "c25", "a30" }, log);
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
        Assert.Equal(29, a.Value.Integer);

        m.addition = 0;
        a.UpdateModifier(m);
        Assert.Equal(31, a.Value.Integer);
        Assert.Equal(3, changes);

        var resistance = NewEntity().Characteristics.GetAttribute("attribute/resistance");
        Attribute burn = resistance.GetChild((int)DamageType.Burn);
        Assert.Equal("Burn resistance", burn.Name);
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
        Assert.Equal(1, c.GetTraitCount(new[] { "Brawler", "Keen" }));

        c.SetTrait("Brawler", false);
        Assert.Equal(10, c.GetAttribute("attribute/fighting").Value.Integer);
        Assert.Null(c.GetAbility("Slash"));
        Assert.Equal(new[] { "BrawlerTrue", "BrawlerFalse" }, changes);

        c.AddAbility(CombatAbilityData.Loader.Instance.GetData("Slash"));
        c.SetTrait("Brawler", true);
        c.SetTrait("Brawler", false);
        Assert.NotNull(c.GetAbility("Slash"));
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
        Assert.False(ability.Augment(ScriptableObject.CreateInstance<CombatAbilityAugment>()));

        e.RemoveAbilityAugment(flaming);
        Assert.Equal("Slash", ability.ShortDesc);
        Assert.Empty(((CombatAbilityData)ability.Data).ActiveAugments);
    }

    [Fact]
    public void LevelMapFloorsAreOneAreaInsideWallsWithSpawnZonesOnFloor()
    {
        Host.Start();
        var map = new LevelMap(new LayerParameters[]
        {
            ScriptableObject.CreateInstance<RoomParameters>(), ScriptableObject.CreateInstance<PathParameters>()
        });

        var floors = new List<Vector2Int>();
        for (int x = 0; x < map.Width; x++)
        {
            for (int y = 0; y < map.Heigth; y++)
            {
                bool edge = x == 0 || y == 0 || x == map.Width - 1 || y == map.Heigth - 1;
                if (map.GetTile(x, y).TileType == TileType.Floor)
                {
                    Assert.False(edge);
                    floors.Add(new Vector2Int(x, y));
                }
            }
        }
        Assert.Equal(TileType.Wall, map.GetTile(-1, 0).TileType);

        var reached = new HashSet<Vector2Int> { floors[0] };
        var queue = new Queue<Vector2Int>(reached);
        while (queue.Count > 0)
        {
            Vector2Int p = queue.Dequeue();
            foreach (var n in new[] { p + Vector2Int.up, p + Vector2Int.down, p + Vector2Int.left, p + Vector2Int.right })
            {
                if (map.GetTile(n).TileType == TileType.Floor && reached.Add(n)) queue.Enqueue(n);
            }
        }
        Assert.Equal(floors.Count, reached.Count);

        foreach (SpawnZone zone in new[] { map.PlayerSpawnZone, map.RandomRoomSpawnZone })
        {
            int count = zone.Count;
            Assert.True(count > 0);
            Vector2Int spawn = zone.RetrieveRandom();
            Assert.Equal(TileType.Floor, map.GetTile(spawn).TileType);
            Assert.False(zone.Contains(spawn));
            Assert.Equal(count - 1, zone.Count);
        }
    }
}
