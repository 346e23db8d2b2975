/*
 * The Inventory component is exercised through key presses and direct calls. Three pickups remove
 * the items from every client and fill the slots. Number keys and the scroll wheel change the
 * selection. A throw spawns a clone on all clients that travels forward and comes to rest. Another
 * check makes a fresh inventory refuse items past its capacity and shows what happens when the
 * selection index runs off the end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Picking items up, selecting them and throwing them; the inventory's rules.</summary>
public class ItemsTests
{
    /// <summary>
    /// Reads the name Inventory reports for the selected slot, which is a prefab name such as
    /// "bookPrefab" or "Sphere" rather than the on-screen label.
    /// </summary>
    static string Selected(GameObject player) => player.GetComponent<Inventory>().GetObjectInInventory();

    [Fact]
    public void PickUpSelectAndThrowOnAllClients()
    {
        World[] w = Play.Room(2, 5);
        GameObject me = Play.Me(w[0]);
        Play.Stand(me, -6, -10);
        Play.Press(w[0], KeyCode.E);
        Assert.True(Play.Shows(w[0], "Picked up...book"));
        Assert.True(Play.Shows(w[0], "[Book]"));
        Play.Stand(me, -4, -10);
        Play.Press(w[0], KeyCode.E);
        Play.Stand(me, 0, -10);
        Play.Press(w[0], KeyCode.E);
        Play.Wait(2);
        foreach (World c in w)
            Assert.Null(Play.Named(c, "Book") ?? Play.Named(c, "Ball") ?? Play.Named(c, "Bottle"));
        Assert.True(Play.Shows(w[0], "[Ball]") && Play.Shows(w[0], "[Bottle]"));

        // The selection stays on the book, the first item picked up.
        Assert.Equal("bookPrefab", Selected(me));
        Play.Press(w[0], KeyCode.Alpha3);
        Assert.Equal("Bottle", Selected(me));
        // Scrolling down from Bottle in slot 3 goes to the book in slot 1 and then to Sphere in
        // slot 2, so it wraps forward through the slots.
        w[0].input.SetAxis("Mouse ScrollWheel", -1, 1);
        Play.Wait(1);
        Assert.Equal("bookPrefab", Selected(me));
        w[0].input.SetAxis("Mouse ScrollWheel", -1, 1);
        Play.Wait(1);
        Assert.Equal("Sphere", Selected(me));

        Play.Stand(me, -6, -10);
        Play.Press(w[0], KeyCode.Mouse0);
        Play.Wait(5);
        foreach (World c in w)
        {
            GameObject ball = Play.Named(c, "Sphere(Clone)");
            Assert.NotNull(ball);
            // The player stands at z -10, so a clone past -8.5 has been thrown forward.
            Assert.True(ball.transform.position.z > -8.5f);
        }
        // Throwing the Sphere moves the selection back to the book and leaves two items.
        Assert.Equal("bookPrefab", Selected(me));
        Assert.Equal(2, Play.Me(w[0]).GetComponent<Inventory>().count);
        Play.Wait(500);
        GameObject landed = Play.Named(w[0], "Sphere(Clone)");
        // After 500 frames the ball is resting at height 0.25 with zero velocity.
        Assert.Equal(0.25f, landed.transform.position.y, 2);
        Assert.Equal(Vector3.zero, landed.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void TheInventoryRefusesWhenFullAndWrapsItsSelection()
    {
        World[] w = Play.Room(1, 5);
        Inventory inv = Play.Me(w[0]).GetComponent<Inventory>();
        // The pinned returns are false, false, false, then true. The count still ends at 3, and no
        // free index remains (-1).
        Assert.False(inv.AddBook());
        Assert.False(inv.AddSphere());
        Assert.False(inv.AddBook());
        Assert.True(inv.AddSphere());
        Assert.Equal(3, inv.count);
        Assert.Equal(-1, inv.FindAvailableIndex());
        // Removing the item at index 1 frees exactly that slot.
        inv.setIndex(1);
        inv.RemoveThrowableItem();
        Assert.Equal(1, inv.FindAvailableIndex());
        // Index 7 is past the slots, so nothing is selected until GetNextThrowableItem moves to
        // the book.
        inv.setIndex(7);
        Assert.Null(inv.GetObjectInInventory());
        inv.GetNextThrowableItem();
        Assert.Equal("bookPrefab", inv.GetObjectInInventory());
        w[0].input.SetAxis("Mouse ScrollWheel", 1, 1);
        Play.Wait(1);
        Assert.Equal("bookPrefab", inv.GetObjectInInventory());
        // The book's slot label appears twice on screen.
        Assert.Equal(2, w[0].screen.Count(l => l.Contains("[Book]")));
    }
}
