/*
 * Logs each shooting bubble that hits the stage as a text entry of its type index and position,
 * receiving these messages only between activate and deactivate calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameLogger : MessangerGameMesageReceiver {

  public List<string> log;
  public int[] bubbleColorMap;

  public MessangerGameMessanger messenger;

  public void activate() {
    messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeShootingBubbleHitStage, 100);
  }

  public void deactivate() {
    messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeShootingBubbleHitStage);
  }

  public void receiveMessage(MessangerGameMessage message) {
    int x = message.paramI1;
    int y = message.paramI2;
    int bubbleColor = message.paramI3;

    int typeIndex = -1;
    // Maps the color back to a type index; the last matching mixing type wins, and -1 stays if
    // none matches.
    for (int i = 0; i < GameDefs.NumberOfBubbleTypes; i++) {
      if (GameDefs.BubbleTypeInfos[i].participateInInitialMixing &&
        bubbleColorMap[i] == bubbleColor) {
        typeIndex = i;
      }
    }

    // For example, type 2 at x 4, y 7 gives "[2;4;7]".
    string entry = "[" + typeIndex + ";" + x + ";" + y + "]";

    log.Add(entry);
  }

}
