/*
 * Dialog handlers: ExitGameEvent quits the game on either button, while EndFubenQuestion resets
 * (type 0) or calls ExistFuben (type 1) on OK, and closes GUI 1 on both buttons.
 */
using UnityEngine;

public class ExitGameEvent : IGUIEvent {
    public ExitGameEvent() {
    }

    public void ProcessOK() {
        Control.QuitGame();
    }

    public void ProcessCancel() {
        Control.QuitGame();
    }
}

public class EndFubenQuestion : IGUIEvent {
    public byte bType;

    public EndFubenQuestion(byte type) {
        bType = type;
    }

    public void ProcessOK() {
        if (bType == 0) {
            Control.sceneManager.ResetFuben();
        } else if (bType == 1) {
            Control.sceneManager.ExistFuben();
        }
        Control.guiManager.CloseGUI(1);
    }

    public void ProcessCancel() {
        Control.guiManager.CloseGUI(1);
    }
}
