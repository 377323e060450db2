/*
 * An EventTimer that loads the monsters of its stored partition when it expires, except in escort
 * and destroy-tower checkpoints, where it does nothing.
 */
using UnityEngine;

public class FubenSummonMonster : EventTimer {
    private int iPartition;

    public FubenSummonMonster(int partition, int endTime, bool isRemove)
        : base(endTime, isRemove) {
        iPartition = partition;
    }

    public override void OnTimeUp() {
        CheckpointType curr_type = (CheckpointType)SceneManager.sceneCore.bSmallType;
        if (curr_type == CheckpointType.EEscort || curr_type== CheckpointType.EDestroyTower) {
            return;
        }
        Control.sceneManager.LoadPartitionMonster(iPartition);
    }
}
