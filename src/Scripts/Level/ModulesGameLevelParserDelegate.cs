/*
 * Receives level parse results: a call per bubble with its type, row and column, and a separate
 * call with the total bubble count.
 */
using UnityEngine;
using SP = GameDefs;

public interface ModulesGameLevelParserDelegate
{
    void levelParserDidReadBubbleWithType( ModulesGameLevelParser levelParser, SP.BubbleType bubbleType, int row, int column );
    void levelParserDidReadBubblesCount( ModulesGameLevelParser levelParser, int bubblesCount );
}
