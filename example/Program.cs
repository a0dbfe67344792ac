// The start: Unity's part for one small level. Builds the assets and scenes (Level.cs), opens the main scene, presses
// the scenario's play button, plays scripted input through the Rewired stand-in and the mouse, and prints a summary.
using System;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

static class Program
{
    /// <summary>
    /// Player 0, the same id that BuildMap gives Reva's PlayerController.
    /// </summary>
    static readonly Player Player = ReInput.players.GetPlayer(0);

    static int Main()
    {
        Host.BeginScene();
        // Assets are made before the scenes are registered, because the scene builders read the
        // statics that MakeAssets fills.
        Level.MakeAssets();
        Host.EndScene();
        // Registered with an empty builder, matching LoaderData.AlwaysLoaded.
        Host.RegisterScene("AlwaysLoaded", () => { });
        Host.RegisterScene("Main", Level.BuildMain);
        Host.RegisterScene(Level.MapScene, Level.BuildMap);
        Player.SetLastActiveController(Player.controllers.Mouse);

        Say("open the main scene, then press the scenario's play button");
        SceneManager.LoadScene("Main");
        Host.Run(0.2f);
        // Run once the main scene has been loaded and run for 0.2 s.
        Object.FindObjectOfType<LoadScenario>().Load();
        Host.Run(0.5f);
        // Level.Reva is set by BuildMap and the two characters by their spawn points.
        Puppet reva = Level.Reva, minion = Level.MinionSpawn.SpawnedCharacter, enemy = Level.EnemySpawn.SpawnedCharacter;
        // Unity's bool conversion also treats destroyed objects as missing; if any of the three is
        // absent, the program exits with 1.
        if (!reva || !minion || !enemy)
        {
            Console.WriteLine("The level did not start.");
            return 1;
        }

        Say("move up for 1 s, then right for 0.5 s");
        // A point 2 units to +x and +z of Reva.
        PointAt(reva.transform.position + new Vector3(2, 0, 2));
        Hold(InputNames.MoveVertical, 1f);
        Hold(InputNames.MoveHorizontal, 0.5f);
        Say("gather minions, pointing at " + minion.Name);
        PointAt(minion.transform.position);
        Host.Run(0.1f);
        Hold(InputNames.GatherMinions, 0.1f);
        Say("command minions: a short press on the ground");
        PointAt(new Vector3(0, 0, -2));
        Host.Run(0.1f);
        Hold(InputNames.CommandMinions, 0.1f);
        Host.Run(1.5f);
        AIController ai = minion.GetComponent<AIController>();
        Report(minion, ai);
        // FirstOrDefault gives null when no chest holds the helm, and then the fetch step is
        // skipped.
        ItemChest helm = Object.FindObjectsOfType<ItemChest>().FirstOrDefault(c => c.ContainingItem.Name == "Skull helm");
        if (helm)
        {
            Say("command minions held over the chest of the skull helm: fetch it");
            PointAt(helm.transform.position);
            Host.Run(0.1f);
            Hold(InputNames.CommandMinions, 0.3f);
            Host.Run(2f);
            Report(minion, ai);
        }
        // Takes whichever chest Unity finds first.
        ItemChest chest = Object.FindObjectOfType<ItemChest>();
        if (chest)
        {
            Say("telekinesis: grab the chest and draw it to Reva");
            Vector3 from = chest.transform.position;
            PointAt(from);
            Host.Run(0.1f);
            Player.SetValue(InputNames.GrabObject, 1f);
            // 50 steps of 0.02 s, or 1 s in all; at i = 50 the fraction is 1, so the cursor ends
            // on Reva's position.
            for (int i = 1; i <= 50; i++)
            {
                PointAt(Vector3.Lerp(from, reva.transform.position, i / 50f));
                Host.Step(0.02f);
            }
            Hold(InputNames.GrabObject, 0.5f);
        }
        Say("command minions held over " + enemy.Name + ": attack-move there");
        PointAt(enemy.transform.position);
        Host.Run(0.1f);
        Hold(InputNames.CommandMinions, 0.3f);
        Host.Run(3f);
        Report(minion, ai);
        Console.WriteLine("[game] " + enemy.Name + " targets " + Target(enemy) + ", " + Health(enemy) + "; Reva " + Health(reva));
        Say("cast spell slot 2 at " + enemy.Name);
        PointAt(enemy.transform.position);
        Host.Run(0.1f);
        Hold(InputNames.CastSpell2, 0.1f);
        Host.Run(1f);
        Say("summon: hold telekinesis on the ground and draw a circle");
        Vector3 middle = new Vector3(-1, 0, -3);
        PointAt(middle + new Vector3(2, 0, 0));
        Host.Run(0.1f);
        Player.SetValue(InputNames.GrabObject, 1f);
        for (int i = 0; i <= 150; i++)
        {
            // Radius 2 around middle. At i = 0 the angle is 0, so the cursor starts at middle +
            // (2, 0, 0) as set above. The last step, i = 150, reaches 15 rad, about 2.4 turns,
            // over 151 steps of 0.02 s.
            PointAt(middle + 2 * new Vector3((float)Math.Cos(i * 0.1f), 0, (float)Math.Sin(i * 0.1f)));
            Host.Step(0.02f);
        }
        Hold(InputNames.GrabObject, 0.1f);

        Console.WriteLine("\n--- Summary (read from the game's objects) ---");
        Console.WriteLine("Game state: " + GameManager.Instance.State + ", time " + Time.time.ToString("0.00") + " s");
        Console.WriteLine("Reva at " + reva.transform.position + ", " + Health(reva)
            + ", items: " + string.Join(", ", reva.State.EquippedItems.Select(i => i.Name))
            + ", skills: " + string.Join(", ", reva.State.Skills.Select(s => s.Name)));
        Console.WriteLine("Minion " + minion.Name + " at " + minion.transform.position + ", " + Health(minion)
            + ", selected: " + reva.GetComponent<PuppetCommander>().SelectedControllers.Contains(ai)
            + ", behaviour: " + (ai.CurrentBehaviour ? ai.CurrentBehaviour.name : "none"));
        Console.WriteLine("Enemy " + enemy.Name + " at " + enemy.transform.position + ", " + Health(enemy));
        Console.WriteLine("Summoned: " + string.Join(", ", Object.FindObjectsOfType<MagicalWall>().Select(w => w.name + " at " + w.transform.position)));
        Console.WriteLine("HUD: health orb " + Object.FindObjectOfType<HealthOrb>().OrbImage.fillAmount + ", skill icons "
            + Object.FindObjectsOfType<SkillIcon>().Length + ", minion icons " + Object.FindObjectsOfType<PuppetIcon>().Length);

        foreach (Exception e in Host.Exceptions)
        {
            Console.WriteLine("Thrown in the game: " + e);
        }
        // Exit code 1 if the game threw anything, otherwise 0.
        return Host.Exceptions.Count > 0 ? 1 : 0;
    }

    static void Report(Puppet minion, AIController ai)
    {
        Console.WriteLine("[game] " + minion.Name + " at " + minion.transform.position + ", " + Health(minion)
            + ", behaviour: " + (ai.CurrentBehaviour ? ai.CurrentBehaviour.name : "none") + ", target: " + Target(minion)
            + ", items: " + string.Join(", ", minion.State.EquippedItems.Select(i => i.Name)));
    }

    static string Target(Puppet puppet)
    {
        // The target comes from the AIController's shared state, which the attack behaviours
        // write.
        Puppet target = puppet.GetComponent<AIController>().state.TargetCharacter;
        return target ? target.Name : "none";
    }

    static string Health(Puppet puppet)
    {
        return "health " + puppet.Health.CurrentHealth + "/" + puppet.Health.MaxHealth;
    }

    static void Say(string text)
    {
        Console.WriteLine("[input] " + text);
    }

    // holds the action down for that long, then lets it go for a frame
    static void Hold(string action, float seconds)
    {
        // The final 0.02 s step with the value at 0 gives the game one frame that sees the
        // release.
        Player.SetValue(action, 1f);
        Host.Run(seconds);
        Player.SetValue(action, 0f);
        Host.Step(0.02f);
    }

    // the mouse over a point of the ground, seen by the main camera looking straight down
    static void PointAt(Vector3 world)
    {
        Camera camera = Camera.main;
        Vector3 eye = camera.transform.position;
        // tanY is the tangent of half the vertical field of view, and height is the camera's
        // height above the point.
        float tanY = (float)Math.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), height = eye.y - world.y;
        // The offsets are scaled to -1..1 across the view. World z maps to screen up because the
        // camera looks straight down. Example: camera at (0, 20, 0), a 60° field of view and the
        // point (0, 0, -2) give y = -2 / (0.577 × 20) ≈ -0.17.
        float x = (world.x - eye.x) / (tanY * camera.aspect * height), y = (world.z - eye.z) / (tanY * height);
        // Maps -1..1 to pixels: y ≈ -0.17 lands about 0.41 of the way up the screen.
        Input.mousePosition = new Vector3((x + 1) / 2 * Screen.width, (y + 1) / 2 * Screen.height, 0);
    }
}
