/*
 * Holds a nesting level and two ArrayList collections that are created empty and handed out
 * directly, so callers fill them in place.
 */
using System.Collections;

internal sealed class ListGroup
{
    private int level;
    private ArrayList items;
    private ArrayList extras;

    public ListGroup()
    {
        items = new ArrayList();
        extras = new ArrayList();
    }

    public ArrayList Items() => items;
    public ArrayList Extras() => extras;
    public int Level() => level;
    public void Level(int value) => level = value;
}
