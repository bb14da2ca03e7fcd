/*
 * Base for special-slot active items; it adds a mana cost and a flag that says whether mana is
 * spent.
 */
using UnityEngine;

public abstract class SpecialItem : ActiveItem {

    public int manaCost;
    public bool itUsesMana = true;
}
