/*
 * A cell that calls ReceiveDamage on the player each time Enter is invoked.
 */
using UnityEngine;

public class SpikedPlatform : Cell {

    public override void Enter()
    {
        playerStats.ReceiveDamage();
    }
}
