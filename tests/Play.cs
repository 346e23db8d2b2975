// Test helpers: starts the example's game with several clients and drives it as a player would.
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    /// <summary>A fresh game with its clients in the lobby, their logs silenced.</summary>
    public static World[] Lobby(int clients)
    {
        World[] w = Host.Start(clients);
        Debug.output = System.IO.TextWriter.Null;
        ChatManager.usingChat = false;
        Host.Wait(2);
        return w;
    }

    /// <summary>Clients in the lobby; client 1 creates a room for MAX players, the others (up to JOINING) join it.</summary>
    public static World[] Room(int clients = 2, int max = 2, int joining = int.MaxValue)
    {
        World[] w = Lobby(clients);
        w[0].input.Type(2, max.ToString());
        w[0].input.Type(3, "P1");
        Host.Wait(1);
        w[0].input.Click("Create Lobby");
        Host.Wait(3);
        for (int i = 1; i < System.Math.Min(clients, joining); i++)
        {
            w[i].input.Type(3, "P" + (i + 1));
            Host.Wait(1);
            w[i].input.Click("Join Server");
            Host.Wait(3);
        }
        return w;
    }

    /// <summary>A full room after the reload that starts the round, with the killer chosen.</summary>
    public static World[] Round(int clients = 2)
    {
        World[] w = Room(clients, clients);
        Host.Wait(300);
        return w;
    }

    public static void Wait(int frames) => Host.Wait(frames);

    public static T Find<T>(World w) where T : Object
    {
        T found = null;
        w.Run(() => found = Object.FindObjectOfType<T>());
        return found;
    }

    public static T[] FindAll<T>(World w) where T : Object
    {
        T[] found = null;
        w.Run(() => found = Object.FindObjectsOfType<T>());
        return found;
    }

    public static GameObject Named(World w, string name) => w.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

    /// <summary>This client's own player (or ghost) object.</summary>
    public static GameObject Me(World w, string tag = "Player") =>
        w.Objects.FirstOrDefault(g => g.tag == tag && g.GetComponent<PhotonView>() is PhotonView v && v.isMine);

    /// <summary>This client's copy of another client's player.</summary>
    public static GameObject Copy(World w, World owner, string tag = "Player")
    {
        int id = Me(owner, tag).GetComponent<PhotonView>().viewID;
        return w.Objects.FirstOrDefault(g => g.tag == tag && g.GetComponent<PhotonView>()?.viewID == id);
    }

    public static GameObject Killer(World w) => w.Objects.FirstOrDefault(g => g.tag == "Player" && g.GetComponent<Attack>().enabled);

    public static World KillerClient(World[] all) => all.First(w => Me(w) != null && Me(w).GetComponent<Attack>().enabled);

    public static bool Shows(World w, string text) => w.screen.Any(l => l.Contains(text));

    /// <summary>Holds a key for some frames and one more; returns every screen line of those frames.</summary>
    public static List<string> Press(World w, KeyCode key, int frames = 1)
    {
        w.input.Hold(key, frames);
        var seen = new List<string>();
        for (int i = 0; i <= frames; i++)
        {
            Host.Wait(1);
            seen.AddRange(w.screen);
        }
        return seen;
    }

    /// <summary>Puts a player at a place facing a heading (degrees about y), as walking there would.</summary>
    public static void Stand(GameObject player, float x, float z, float heading = 0)
    {
        player.transform.position = new Vector3(x, 1.05f, z);
        player.transform.rotation = Quaternion.Euler(0, heading, 0);
    }
}
