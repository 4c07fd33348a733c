/*
 * Popup layouts per game mode; with no access modifier the enum is internal.
 */
namespace Raldevel.Gui.Popup
{
    enum Layout
    {
        ScoreAttack, ArcadeSurvival, StoryMode, Practise, Replay
    }
}
