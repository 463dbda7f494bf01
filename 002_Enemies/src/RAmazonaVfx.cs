/*
 * Subclass of AmazonaVfx that adds no members of its own.
 */
using UnityEngine;

public class RAmazonaVfx : AmazonaVfx
{

}
