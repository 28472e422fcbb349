/*
 * Scene item whose fallingLeaves override takes no action.
 */
using SolmeRix;

public class OS_Obstacle : GameObjectItem {
    public override void fallingLeaves() {
        
    }
}
