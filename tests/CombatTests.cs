/*
 * Drives combat in a loaded exploration level through the inputs a player uses (cell clicks, key
 * presses and stepped frames), then checks the outcome in the combat log, on the entities and
 * among the scene's objects. It ends with direct checks of the solver's hit, damage and affliction
 * rules. Start builds the character and level, routes every combat log line into m_log, and takes
 * every monster out of the turn order, so only the player acts until a test registers a monster
 * again. NextTurn, Place, Use and Hits all build on that state, and Hits reads damage numbers out
 * of the log's wording, so many assertions hang on those phrases.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using VelmeLio;
using VelmeLio.Combat;
using VelmeLio.DataObjects;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.ExplorationGame.Scripts.UI;
using VelmeLio.Inventory;
using Xunit;
using static ExplorationTests;

/// <summary>Fighting in an exploration level: attacks, abilities, afflictions, death, loot and traps; then the rules they rest on.</summary>
public class CombatTests
{
    /// <summary>
    /// Every combat log line since Start subscribed. A test notes m_log.Count before an action and
    /// reads Skip(n) to see only the lines that action added.
    /// </summary>
    readonly List<string> m_log = new List<string>();
    /// <summary>
    /// The level's monsters as found at Start, all out of the turn order until a test registers one
    /// back; tests use index 0 and 1 as their foes.
    /// </summary>
    Actor[] m_monsters;

    /// <summary>
    /// These are re-read on each use, so they always follow the character and level of the latest
    /// Start.
    /// </summary>
    static BaseEntity Hero => L.PlayerEntity;
    static Actor Me => Hero.Actor;
    static InventoryManager Inventory => Game.Instance.Player.InventoryManager;

    /// <summary>The template's character, made as the world map makes one, in the level up to its first turn; the monsters
    /// are kept out of the turn order.</summary>
    void Start(string template = "BruteTemplate", string level = "Ruins")
    {
        Host.Start();
        Game.Instance.Player.CreateCharacter(CharacterTemplate.Loader.Instance.GetData(template));
        // The starting rewards are parsed before the level loads, so they are already in the
        // inventory when the first turn comes.
        RewardData.Loader.Instance.GetData("StartingRewards").ParseReward();
        Game.Instance.LoadExplorationLevel(Resources.Load<LevelParameters>("Data/Levels/" + level));
        // A few frames let the freshly loaded level build its actors before the turn director is
        // queried for them.
        Host.Frames(5);
        CombatLog.Instance.AddTextChangeListener(null, m_log.Add);
        m_monsters = TurnDirector.Instance.GetActorsByFaction(Faction.MONSTER);
        // With every monster unregistered the player is alone in the turn order, so passing a turn
        // brings no monster action.
        foreach (var m in m_monsters) TurnDirector.Instance.UnregisterActor(m);
        PlayerTurn();
    }

    /// <summary>Runs until the player's next turn.</summary>
    static void NextTurn()
    {
        // The player's ActionTime moves once its action resolves; a 10-cost strike moves it from t
        // to t + 10. Up to 900 single frames are stepped waiting for that, so an action that never
        // resolves falls through to PlayerTurn instead of hanging the test.
        ulong time = Me.ActionTime;
        for (int i = 0; i < 900 && Me.ActionTime == time; i++) Host.Frames(1);
        PlayerTurn();
    }

    /// <summary>
    /// Moving an entity onto a cell does what stepping there does, so a foe placed on a snare's
    /// cell springs it.
    /// </summary>
    static void Place(Actor a, Cell c) => a.Entity.Relocate(c.Position, Vector2.down);

    static void Use(KeyCode key, Cell target)
    {
        // The number key arms that action-bar slot, and the frame after it lets the arming take
        // effect before the click picks the target.
        Input.PressKey(key);
        Host.Frames(1);
        Click(target);
    }

    /// <summary>
    /// Gives the damage of each line matching "hits &lt;target&gt; for N". The match is not
    /// anchored, so "critically hits" lines count too: "Brute critically hits Rat for 7" yields 7.
    /// </summary>
    static IEnumerable<int> Hits(IEnumerable<string> log, string target) =>
        log.Select(l => Regex.Match(l, "hits " + target + " for (\\d+)")).Where(m => m.Success).Select(m => int.Parse(m.Groups[1].Value));

    [Fact]
    public void ClickingAnEnemyTwiceAttacksItOnTheAnimationsHitAndMonstersAttackBack()
    {
        Start();
        var foe = m_monsters[0];
        // One floor step from the player keeps the foe within melee reach of a click.
        Place(foe, FloorAt(Me.ActualPositionCell, 1));
        var cell = foe.ActualPositionCell;
        bool hit = false;
        // A hit is a roll, so up to ten attacks are tried until one deals damage. Every try, hit
        // or miss, must still cost one 10-unit turn.
        for (int i = 0; i < 10 && !hit; i++)
        {
            int n = m_log.Count;
            ulong time = Me.ActionTime;
            // The first click only arms the attack and logs nothing; the second click carries it
            // out.
            Click(cell);
            Assert.Equal(n, m_log.Count);
            Click(cell);
            Host.Frames(5);
            // The roll is made; the damage waits for the animation's hit.
            Assert.Contains(m_log.Skip(n), l => l.Contains("Chance to Hit"));
            // The roll is logged before the swing lands, but its outcome must not be logged yet.
            Assert.DoesNotContain(m_log.Skip(n), l => l.Contains(" hits ") || l.Contains("misses"));
            NextTurn();
            Assert.Equal(time + 10, Me.ActionTime);
            hit = Hits(m_log.Skip(n), foe.Entity.Name).Any(d => d > 0);
        }
        // Summed over the whole log, the logged damage must equal the foe's total damage, so no
        // hit goes unlogged or is counted twice.
        int damage = Hits(m_log, foe.Entity.Name).Sum();
        Assert.Equal(damage, foe.Entity.TotalDamage);
        // The last hit's number shows in a floating text, set between ">" and "<" by its markup.
        Assert.Contains(Object.FindObjectsOfType<FloatingText>(), t => t.Text.Contains(">" + Hits(m_log, foe.Entity.Name).Last() + "<"));

        // The log names the entities: a critical hit (every hit, with 200 more accuracy), then the foe missing an evasive brute.
        foe.Entity.RemoveDamage(100, DamageType.Physical);
        Hero.Characteristics.GetAttribute("attribute/accuracy").UpdateModifier(new Attribute.Modifier(1, 200));
        Hero.Characteristics.GetAttribute("attribute/evasion").UpdateModifier(new Attribute.Modifier(1, 200));
        for (int i = 0; i < 10 && !m_log.Any(l => l.Contains("critically")); i++)
        {
            Click(cell);
            Click(cell);
            NextTurn();
        }
        Assert.Contains(m_log, l => l.Contains(Hero.Name + " critically hits " + foe.Entity.Name + " for "));
        int seen = m_log.Count;
        // Back in the turn order, the foe gets to act. The player passes with Space until a line
        // naming both of them appears, for at most five turns.
        TurnDirector.Instance.RegisterActor(foe);
        for (int i = 0; i < 5 && !m_log.Skip(seen).Any(l => l.Contains(foe.Entity.Name) && l.Contains(Hero.Name)); i++)
        {
            Input.PressKey(KeyCode.Space);
            NextTurn();
        }
        Assert.Contains(m_log.Skip(seen), l => l.Contains(foe.Entity.Name + " swings at " + Hero.Name + ", but misses"));
    }

    [Fact]
    public void AMonsterKilledLeavesTheTurnsAndACorpseToLootAndThePlayersDeathEndsTheRun()
    {
        Start();
        var foe = m_monsters[0];
        Place(foe, FloorAt(Me.ActualPositionCell, 1));
        var cell = foe.ActualPositionCell;
        // The foe is left one point short of death, so any hit that lands kills it.
        foe.Entity.AddDamage(foe.Entity.Characteristics.GetAttribute("attribute/health").Value.Integer - 1);
        // Registering the foe here lets the test check that its death takes it out of the turn
        // order again.
        TurnDirector.Instance.RegisterActor(foe);
        for (int i = 0; i < 10 && foe.Entity.IsActive; i++)
        {
            Click(cell);
            Click(cell);
            NextTurn();
        }
        // The death and its corpse settle over time, and 1.5 seconds lets them finish before
        // anything is checked.
        Host.Seconds(1.5f);
        Assert.DoesNotContain(foe, TurnDirector.Instance.GetActors());
        Assert.False(cell.IsOccupied);
        Assert.Contains(m_log, l => l.Contains(foe.Entity.Name + " is dead"));
        Assert.StartsWith("Corpse of " + foe.Entity.Name, cell.GetObjects().Single().ToString());
        // Clicking the corpse hands over its first reward, raising that resource by the reward's
        // amount.
        RewardInfo loot = foe.Entity.LootDrop.rewards[0];
        int before = Inventory.GetResource(loot.data);
        Click(cell);
        Assert.Equal(before + loot.amount, Inventory.GetResource(loot.data));
        // Once looted, the corpse is no longer interactable, so the same loot can't be taken
        // twice.
        Assert.False(cell.IsInteractable);

        // Starvation damage leaves the hero on one health, and the burn added next finishes it off
        // as time runs after the passed turn.
        Hero.AddDamage(Hero.Characteristics.GetAttribute("attribute/health").Value.Integer - 1, DamageType.Starvation);
        Hero.AddAffliction(new DamageOverTimeAffliction(Hero, 20, 1, DamageType.Burn));
        Input.PressKey(KeyCode.Space);
        Host.Seconds(1);
        // The player's death sends the game to the main menu with a game-over line and discards
        // the character, so a new one must be created.
        Assert.Equal(Game.MainMenuScene, SceneManager.GetActiveScene().name);
        Assert.Contains("Game over: you died in combat.", Object.FindObjectOfType<HeadsUp>().text.text);
        Assert.False(Game.Instance.Player.IsCreated);
    }

    [Fact]
    public void ActorsWithoutAnAnimatorStrikeAreHurtAndDie()
    {
        Start();
        var foe = m_monsters[0];
        Place(foe, FloorAt(Me.ActualPositionCell, 1));
        var cell = foe.ActualPositionCell;
        // With both animators destroyed, nothing can report an animation's hit, yet the attack
        // must still land and end the turn.
        Object.Destroy(Me.GetComponent<Animator>());
        Object.Destroy(foe.GetComponent<Animator>());
        foe.Entity.AddDamage(foe.Entity.Characteristics.GetAttribute("attribute/health").Value.Integer - 1);
        // A strike (a one-handed swing) lands and ends the turn; the slain foe leaves its corpse.
        for (int i = 0; i < 10 && foe.Entity.IsActive; i++)
        {
            ulong time = Me.ActionTime;
            Click(cell);
            Click(cell);
            NextTurn();
            Assert.Equal(time + 10, Me.ActionTime);
        }
        Host.Frames(1);
        Assert.Contains(m_log, l => l.Contains(foe.Entity.Name + " is dead"));
        Assert.StartsWith("Corpse of " + foe.Entity.Name, cell.GetObjects().Single().ToString());
        // Animate on an actor with no animator must still call back with the requested type, or
        // anyone waiting on the callback would never resume.
        Actor.AnimationType? hurt = null;
        Me.Animate(Actor.AnimationType.Hurt, default, t => hurt = t);
        Assert.Equal(Actor.AnimationType.Hurt, hurt);
    }

    [Fact]
    public void SteppingOnATrapHurtsAndAfflictsAllAroundAndAChestOnTheMapGivesItsLoot()
    {
        Start("MageTemplate", "Cellars");
        // Single requires the Cellars level to hold exactly one trap cell.
        Cell trap = Cells.Single(c => Triggers(c).Any(t => t is TrapTriggerData));
        var foe = m_monsters[0];
        // The foe stands one cell from the trap so the burst reaches it as well as the hero.
        Place(foe, Cells.First(c => c.DistanceEuclidean(trap) == 1 && !c.IsBlocked && !c.IsOccupied));
        // The hero starts one step away, so the click on the trap walks it there.
        Hero.Relocate(FloorAt(trap, 1).Position, Vector2.up);
        ulong time = Me.ActionTime;
        Click(trap);
        Assert.Same(trap, Me.ActualPositionCell);
        // The trap fires once: afterwards its cell holds no trigger.
        Assert.Equal(0, trap.TriggerCount);
        Assert.NotNull(GameObject.Find("TrapBurst(Clone)"));
        foreach (var e in new[] { Hero, foe.Entity })
        {
            Assert.True(e.TotalDamage > 0);
            Assert.Equal(new[] { "Stun", "Bleeding 1" }, e.GetAfflictionStringList());
        }
        Assert.NotNull(Me.transform.Find("FXBleeding(Clone)"));
        // Stunned, the player loses its turns until the stun is over.
        PlayerTurn();
        // The stun costs the hero at least two 10-unit turns, and by the time it acts again both
        // afflictions are gone.
        Assert.True(Me.ActionTime >= time + 20);
        Assert.Empty(Hero.GetAfflictions());
        // The bleed's effect goes with the bleed, once its particles have faded.
        Host.Seconds(20.1f);
        Assert.Null(Me.transform.Find("FXBleeding(Clone)"));

        // Single requires exactly one interactable cell, the chest, in the level.
        Cell chest = Cells.Single(c => c.IsInteractable);
        Hero.Relocate(FloorAt(chest, 1).Position, Vector2.up);
        int clay = Inventory.GetResource("resource/clay");
        Click(chest);
        Assert.Equal(clay + 4, Inventory.GetResource("resource/clay"));
        Assert.False(chest.IsInteractable);
        // A loot trigger with no linked prefab puts no object in its cell.
        Assert.Null(ScriptableObject.CreateInstance<LootTriggerData>().GetCellObject(chest.WorldPosition));
    }

    [Fact]
    public void NumberKeysUseTheActionBarsAbilitiesChargingTimeAndResource()
    {
        Start("MageTemplate");
        var self = Me.ActualPositionCell;
        // The action bar shows the active abilities in their list order, and the number keys index
        // it: Alpha1 is the first slot, Alpha2 the second, and so on.
        Assert.Equal(Hero.Characteristics.GetActiveAbilityList().Select(a => a.ShortDesc), Enumerable.Range(0, ActionBar.Instance.ActionCount).Select(i => ActionBar.Instance.GetAction(i).Name));

        // An attack armed on a foe and canceled, or left for another ability, keeps no target: Mend and Empower land on the
        // hero's own cell.
        var foe = m_monsters[0];
        var home = foe.ActualPositionCell;
        Place(foe, FloorAt(self, 1));
        // This click arms an attack on the foe, and Escape cancels it.
        Click(foe.ActualPositionCell);
        Input.PressKey(KeyCode.Escape);
        Host.Frames(1);

        // Mend heals damage.
        Hero.AddDamage(10);
        ulong time = Me.ActionTime;
        Use(KeyCode.Alpha2, self);
        NextTurn();
        Assert.Equal(time + 10, Me.ActionTime);
        // Ten damage taken and five mended leaves a total of 5.
        Assert.Equal(5, Hero.TotalDamage);

        // Empower makes a brawler with flaming blows for its duration.
        Click(foe.ActualPositionCell);
        Use(KeyCode.Alpha3, self);
        NextTurn();
        Assert.True(Hero.Characteristics.HasTrait("Brawler"));
        Assert.Equal("Strike (Flaming)", Hero.Characteristics.GetAbility("Strike").ShortDesc);
        Assert.Equal("Slash (Flaming)", Hero.Characteristics.GetAbility("Slash").ShortDesc);
        // Five passed turns outlast Empower, so its trait and its flaming abilities are gone
        // afterwards.
        for (int i = 0; i < 5; i++)
        {
            Input.PressKey(KeyCode.Space);
            NextTurn();
        }
        Assert.False(Hero.Characteristics.HasTrait("Brawler"));
        Assert.Equal("Strike", Hero.Characteristics.GetAbility("Strike").ShortDesc);

        // A snare on the next cell, for two clay.
        Cell next = FloorAt(self, 1);
        int clay = Inventory.GetResource("resource/clay");
        time = Me.ActionTime;
        Use(KeyCode.Alpha4, next);
        NextTurn();
        Assert.Equal(time + 10, Me.ActionTime);
        Assert.Equal(clay - 2, Inventory.GetResource("resource/clay"));
        Assert.StartsWith("Snare", next.GetObjects().Single().ToString());
        // The snare also puts a trigger on the cell, which is what a foe stepping there springs.
        Assert.Equal(1, next.TriggerCount);
        // A second snare there: a strike on both is one full turn, ended once.
        Use(KeyCode.Alpha4, next);
        NextTurn();
        Assert.Equal(2, next.GetObjects().Length);
        time = Me.ActionTime;
        // Host.Output returns the text written while the strike runs. Two snares struck at once
        // must not produce an "out of turn" message, and the strike still costs one 10-unit turn.
        string output = Host.Output(() =>
        {
            Use(KeyCode.Alpha1, next);
            NextTurn();
        });
        Assert.Equal(time + 10, Me.ActionTime);
        Assert.DoesNotContain("out of turn", output);
        // A foe stepping on a snare springs it, and the spent snare goes.
        Cell far = FloorAt(self, 2);
        Resources.Load<AbilityData>("Data/Abilities/Snare").GetAction(Me, far).Execute();
        Assert.Single(far.GetObjects());
        // Placing the foe there springs the snare, which leaves the cell empty.
        Place(foe, far);
        Assert.Empty(far.GetObjects());
        // The foe goes back to the cell it started on, out of the way of the ping below.
        Place(foe, home);

        // A ping answers from the monsters in its radius and marks their cells.
        var near = m_monsters.Take(2).ToArray();
        Place(near[0], FloorAt(self, 3));
        foreach (var m in near) TurnDirector.Instance.RegisterActor(m);
        // Only monsters within a Euclidean distance of 10 answer. near[0], placed 3 cells away,
        // always counts; the second counts only if its own cell is that close.
        int heard = near.Count(m => m.ActualPositionCell.DistanceEuclidean(self) <= 10);
        Use(KeyCode.Alpha6, self);
        // Each answering monster logs one "hackable" line, and the summary line shows their count
        // between ">" and "<".
        Assert.Equal(heard, m_log.Count(l => l.Contains("hackable")));
        Assert.Contains(m_log, l => l.Contains("finding") && l.Contains(">" + heard + "<"));
        Assert.All(near.Where(m => m.ActualPositionCell.DistanceEuclidean(self) <= 10),
            m => Assert.Equal(FogOfWarPlaneBlock.State.Hidden, m.ActualPositionCell.GetCellEffect("fow").GetComponent<FogOfWarPlaneBlock>().Visibility));
    }

    [Fact]
    public void ArrowsFlyToTheFoeOrScatterAndAFirebombBurstsWithFalloff()
    {
        Start("HunterTemplate");
        var self = Me.ActualPositionCell;
        var rats = m_monsters.Where(m => m.Entity.Name == "Rat").Take(2).ToArray();
        // The farthest free cell in sight and reach, where a shot misses most.
        Cell far = Cells.Where(c => !c.IsBlocked && !c.IsOccupied && c.Distance(self) <= 6 && self.HasLineOfSight(c, 6)).OrderBy(c => c.Distance(self)).Last();
        Place(rats[0], far);
        bool missed = false;
        // Up to 40 shots are fired until one misses.
        for (int i = 0; i < 40 && !missed; i++)
        {
            int n = m_log.Count;
            Use(KeyCode.Alpha2, far);
            // The shot's projectile is the only enabled one, and it stays enabled while in flight.
            Projectile arrow = Object.FindObjectsOfType<Projectile>().Single(p => p.enabled);
            float top = 0;
            for (int f = 0; f < 300 && arrow.enabled; f++)
            {
                // While the arrow flies, neither a hit nor a miss is logged: the result waits for
                // it to land.
                Assert.DoesNotContain(m_log.Skip(n), l => l.Contains(" hits ") || l.Contains("misses"));
                top = Mathf.Max(top, arrow.transform.position.y);
                Host.Frames(1);
            }
            Assert.True(top > 1);
            // A scattered arrow is aimed at a point other than the target cell's position, so a
            // changed Target marks the miss. The log must agree: no hit on the rat and a "misses"
            // line.
            missed = arrow.Target != far.WorldPosition;
            NextTurn();
            Assert.Equal(missed, !Hits(m_log.Skip(n), "Rat").Any());
            Assert.Equal(missed, m_log.Skip(n).Any(l => l.Contains("misses")));
            // The rat is healed after every shot so that it survives all 40.
            rats[0].Entity.RemoveDamage(100, DamageType.Physical);
        }
        Assert.True(missed);

        // The firebomb: its area under the cursor; the rat beside the one hit takes half of a roll.
        Cell beside = Cells.First(c => c.Distance(far) == 1 && !c.IsBlocked && !c.IsOccupied);
        Place(rats[1], beside);
        Input.PressKey(KeyCode.Alpha3);
        Host.Frames(1);
        Assert.Equal(CursorInfoPrinter.InfoMode.HitChance, CursorInfoPrinter.Instance.Mode);
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(far.WorldPosition));
        Host.Frames(1);
        var firebomb = (CombatAbilityData)Hero.Characteristics.GetAbility("Firebomb").Data;
        // Host.Get reads the visualizer's area tiles by field name; there must be one drawn tile
        // for each cell in the firebomb's area at the cursor.
        Assert.Equal(firebomb.GetAreaEffectCells(far, self).Count, ((System.Collections.IDictionary)Host.Get(Host.Get(Visualizer.Instance, "m_aoeSet"), "m_tiles")).Count);
        m_log.Clear();
        // The log is cleared before each throw, so Hits sees only that throw; throws go on until
        // one throw hits both rats.
        for (int i = 0; i < 10 && Hits(m_log, "Rat").Count() < 2; i++)
        {
            m_log.Clear();
            Click(far);
            NextTurn();
            Input.PressKey(KeyCode.Alpha3);
        }
        var hits = Hits(m_log, "Rat").ToArray();
        Assert.Equal(2, hits.Length);
        // The first hit is the rat at the centre and the second the rat beside it, which falls off
        // to less damage.
        Assert.True(hits[1] < hits[0]);

        // A throw at an empty cell rolls from accuracy too: with no fighting and 200 more accuracy it lands there, critically.
        Hero.Characteristics.GetAttribute("attribute/fighting").UpdateModifier(new Attribute.Modifier(0, 0));
        Hero.Characteristics.GetAttribute("attribute/accuracy").UpdateModifier(new Attribute.Modifier(1, 200));
        // An empty cell next to the second rat, more than 2 cells from the hero and in its sight.
        Cell empty = Cells.First(c => !c.IsBlocked && !c.IsOccupied && c.Distance(beside) == 1 && c.Distance(self) > 2 && self.HasLineOfSight(c, 6));
        string output = Host.Output(() =>
        {
            for (int i = 0; i < 3; i++)
            {
                Use(KeyCode.Alpha3, empty);
                // With the raised accuracy, every one of the three bombs is aimed exactly at the
                // empty cell, and each lands critically.
                Assert.Equal(empty.WorldPosition, Object.FindObjectsOfType<Projectile>().Single(p => p.enabled).Target);
                NextTurn();
            }
        });
        Assert.Contains("Critical Damage", output);
        Assert.DoesNotContain("Normal Damage", output);

        // A sine arc rises above the ramp between origin and target, never below it.
        var sine = new GameObject("Sine").AddComponent<Projectile>();
        sine.ProjectileArc = Projectile.Arc.SINE;
        // For k from 1 to 9 along a flight of 10, the height must exceed 2 - k / 5: for example
        // above 1.8 at k = 1, above 1 at k = 5 and above 0.2 at k = 9.
        Assert.All(Enumerable.Range(1, 9), k => Assert.True(sine.getArcHeight(Vector3.zero, Vector3.right * 10, Vector3.right * k) > 2 - k / 5f));
    }

    [Fact]
    public void AfflictionsTickWithTimeShowOnTheActorAndEnd()
    {
        Start();
        Vector2Int[] ways = { Vector2Int.up, Vector2Int.down, Vector2Int.left, Vector2Int.right };
        // Four free cells in a row, away from the player.
        Cell[] line = (from c in Cells
                       from w in ways
                       let row = Enumerable.Range(0, 4).Select(k => L.Map.GetCell(c.Position + w * k)).ToArray()
                       where c.Distance(Me.ActualPositionCell) > 6 && row.All(x => !x.IsBlocked && !x.IsOccupied && x.TriggerCount == 0)
                       select row).First();
        // a stands at line[0] and b next to it at line[1]; Bash then knocks b along the row to
        // line[3], which is why four free cells are needed.
        Actor a = m_monsters[0], b = m_monsters[1];
        Place(a, line[0]);
        Place(b, line[1]);
        int burned = 0;
        // Only Burn damage is added up, so a's other wounds don't count toward the burn total.
        a.Entity.OnEntityTakeDamage += (type, d) => burned += type == DamageType.Burn ? d : 0;
        var turnsOfB = new List<ulong>();
        // Records the turn time at which each of b's turns starts.
        b.OnTurnStart += () => turnsOfB.Add(TurnDirector.TurnTime);

        // Hex's confusion puts a on the player's side.
        Affliction.Resolve(Resources.Load<CombatAbilityData>("Data/Abilities/Hex").Afflictions[0], Hero, a.Entity, 0, DamageType.Electricity, Hero.Position);
        Affliction.Resolve(Resources.Load<CombatAbilityData>("Data/Abilities/Bash").Afflictions[0], a.Entity, b.Entity, 0, DamageType.Physical, a.Entity.Position);
        // The burn ticks on a and attaches the flame effect that is checked below.
        a.Entity.AddAffliction(new DamageOverTimeAffliction(a.Entity, 30, 2, DamageType.Burn));
        Assert.Equal(Faction.PLAYER, a.Entity.Faction);
        Assert.Same(line[3], b.ActualPositionCell);
        Assert.True(b.Entity.Stunned);
        Transform flame = a.transform.Find("OnFlameEffect(Clone)");
        Assert.NotNull(flame);

        ulong start = TurnDirector.TurnTime;
        TurnDirector.Instance.RegisterActor(a);
        TurnDirector.Instance.RegisterActor(b);
        // Turns pass until 60 units of turn time have gone by, with both monsters in the turn
        // order.
        while (TurnDirector.TurnTime < start + 60)
        {
            Input.PressKey(KeyCode.Space);
            NextTurn();
        }
        Host.Seconds(6);
        // Stunned, b lost its turns; confused, a fought it for the player's side.
        Assert.Equal(start + 20, turnsOfB.Min());
        Assert.Contains(m_log, l => !l.Contains(Hero.Name) && (l.Contains(" hits ") || l.Contains("swings at")));
        Assert.True(burned >= 6);
        Assert.Empty(a.Entity.GetAfflictions());
        Assert.Equal(Faction.MONSTER, a.Entity.Faction);
        // Back among the monsters, a no longer reports hunting b.
        Assert.DoesNotContain("Hunting " + b.Entity.Name, a.Controller.printStatus());
        Assert.True(flame == null);

        // Of two stuns or confusions, the one ending first leaves the other's effect until it ends too.
        foreach (int d in new[] { 10, 30 })
        {
            b.Entity.AddAffliction(new StunAffliction(b.Entity, d));
            b.Entity.AddAffliction(new AIScrambleFaction(b.Entity, d));
        }
        // After 10 units only the short stun and confusion have ended, and the 30-unit ones still
        // hold b stunned and on the player's side.
        b.Entity.UpdateAfflictions(10);
        Assert.True(b.Entity.Stunned);
        Assert.Equal(Faction.PLAYER, b.Entity.Faction);
        // After 20 more units, 30 in all, the long ones end as well, and b is free and back with
        // the monsters.
        b.Entity.UpdateAfflictions(20);
        Assert.False(b.Entity.Stunned);
        Assert.Equal(Faction.MONSTER, b.Entity.Faction);
    }

    /// <summary>
    /// A monster-faction entity made directly from a template, with no level around it, for the
    /// solver checks.
    /// </summary>
    static BaseEntity Entity(string template) => BaseEntity.CreateEntity(CharacterTemplate.Loader.Instance.GetData(template), Faction.MONSTER);

    [Fact]
    public void HitChanceFollowsItsCurveWithRangePenaltyAndOnlyHitsAreCritical()
    {
        Host.Start();
        // Equal values give 0.5, five more give 0.75 and five fewer give 0.25, each compared to 3
        // decimals.
        Assert.Equal(0.5f, CombatSolver.ChanceToHit2(10, 10), 3);
        Assert.Equal(0.75f, CombatSolver.ChanceToHit2(15, 10), 3);
        Assert.Equal(0.25f, CombatSolver.ChanceToHit2(5, 10), 3);
        // Large differences are capped at 0.95 one way and 0.05 the other.
        Assert.Equal(0.95f, CombatSolver.ChanceToHit(40, 0, 1));
        Assert.Equal(0.05f, CombatSolver.ChanceToHit(0, 40, 1));
        // A roll of 0.6 passes 0.8 and 0.64 but not 0.512.
        Assert.Equal(2, new CombatResult { ChanceToHit = 0.8f, Roll = 0.6f }.HitLevel);
        var miss = new CombatResult { ChanceToHit = 0.8f, Roll = 0.9f };
        Assert.False(miss.Hit);
        // A roll above the chance to hit is a miss, and it gets a positive miss level.
        Assert.True(miss.MissLevel > 0);

        // Melee against evasion (20 fighting, 14 evasion); ranged against nothing, its modifier and 2 a cell past the third.
        BaseEntity brute = Entity("BruteTemplate"), hunter = Entity("HunterTemplate"), rat = Entity("Rat");
        // Strike from the brute, with 20 fighting, against the rat's 14 evasion on the next cell.
        Assert.Equal(CombatSolver.ChanceToHit2(20, 14), CombatSolver.ResolveCombat(brute, Resources.Load<CombatAbilityData>("Data/Abilities/Strike"), rat, new Cell(Vector2Int.right)).ChanceToHit);
        var far = new Cell(new Vector2Int(5, 0));
        // Five cells is two past the third, so 2 × 2 = 4 comes off: 20 - 6 - 4 = 10, against 0.
        Assert.Equal(CombatSolver.ChanceToHit2(20 - 6 - 4, 0), CombatSolver.ResolveCombat(hunter, Resources.Load<CombatAbilityData>("Data/Abilities/Shoot"), rat, far).ChanceToHit);

        // With 200 critical points every hit is critical, and no miss is.
        var results = Enumerable.Range(0, 100).Select(i => CombatSolver.ResolveAttack(10, 10, 200)).ToList();
        Assert.Contains(results, r => !r.Hit);
        Assert.All(results, r => Assert.Equal(r.Hit, r.Critical));
    }

    [Fact]
    public void DamageGoesThroughArmourThatWearsAndThroughResistancesAndCriticalsHalveTheArmour()
    {
        Host.Start();
        var hit = new CombatResult { ChanceToHit = 0.8f, Roll = 0.6f };
        // Ten damage against 4 armour leaves 6.
        Assert.Equal(6, hit.CalculateSimpleDamage(10, 4).damage);
        // Three damage doesn't get past 4 armour, so it deals nothing and wears nothing.
        Assert.Equal(new CombatResult.DamageResult(0, 0), hit.CalculateSimpleDamage(3, 4, 1));
        // At a wear rate of 1 every point of damage wears the armour, up to all of it.
        Assert.Equal(4, hit.CalculateSimpleDamage(10, 4, 1).armorDamage);
        hit.Critical = true;
        // (10 - 4 / 2) * 2, plus 0.1 a hit level, truncated.
        Assert.Equal(16, hit.CalculateSimpleDamage(10, 4).damage);
        // 10 halves to 5, then 2.5 rounds to 2.
        Assert.Equal(2, hit.CalculateFalloffDamage(10, 2));
        // A projectile's roll takes in both ends of its range.
        var shoot = Resources.Load<CombatAbilityData>("Data/Abilities/Shoot");
        // Two hundred rolls make it nearly certain that both ends of the range come up.
        var rolls = Enumerable.Range(0, 200).Select(i => shoot.RandomDamage).ToList();
        Assert.Equal((shoot.minDamage, shoot.maxDamage), (rolls.Min(), rolls.Max()));

        // The brute resists a fifth of physical damage, truncated, and none of a burn; its armour is 6.
        var brute = Entity("BruteTemplate");
        // 10 minus a fifth (2) is 8; 7 minus a truncated 1.4 is 6.
        Assert.Equal(8, brute.AddDamage(10, DamageType.Physical));
        Assert.Equal(6, brute.AddDamage(7, DamageType.Physical));
        Assert.Equal(10, brute.AddDamage(10, DamageType.Burn));
        // Armour wear is capped at what is left: 4 of the 6 points go, then only the last 2 of the
        // next 9, which leaves 0.
        Assert.Equal(4, brute.AddArmorDamage(4, DamageType.Physical));
        Assert.Equal(2, brute.AddArmorDamage(9, DamageType.Physical));
        Assert.Equal(0, brute.Characteristics.GetAttribute("attribute/armor").Value.Integer);
    }

    [Fact]
    public void AfflictionsLandByChanceAndAdvantage()
    {
        Host.Start();
        // A level is created so that the rat can get an actor.
        Level.Create(null);
        BaseEntity brute = Entity("BruteTemplate"), rat = Entity("Rat");
        rat.CreateActor(rat.CharacterPrefab);
        Assert.Equal(1, CombatSolver.CalculateAdvantage(brute, rat, new[] { "Tough", "Keen" }, new[] { "Tough" }));
        Assert.Equal(-1, CombatSolver.CalculateAdvantage(null, brute, null, new[] { "Tough" }));
        Affliction.Data bleeding = Resources.Load<CombatAbilityData>("Data/Abilities/Bite").Afflictions[0];
        // Bite's bleeding lands half the time at an advantage of 2.
        Assert.Equal(0.5f, CombatSolver.GetAfflictionChance(bleeding, 2), 3);

        Affliction.Data confused = Resources.Load<CombatAbilityData>("Data/Abilities/Hex").Afflictions[0];
        // Host.Set forces the affliction's chance to 0, so it can't land, and then to 1, so it
        // must land.
        Host.Set(confused, "m_chance", 0f);
        Affliction.Resolve(confused, brute, rat, 0, DamageType.Electricity, brute.Position);
        Assert.Empty(rat.GetAfflictions());
        Host.Set(confused, "m_chance", 1f);
        Affliction.Resolve(confused, brute, rat, 0, DamageType.Electricity, brute.Position);
        // The landed confusion lasts 50 and moves the rat to the player's side.
        Assert.Equal(50, rat.GetAfflictions().Single().Duration);
        Assert.Equal(Faction.PLAYER, rat.Faction);
    }
}
