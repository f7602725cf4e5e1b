/*
 * Holds an id and an untyped ArrayList of rewards, with no logic.
 */
using System.Collections;

public class List_StrongValue
{
    public int id;
    public ArrayList reward;
}
