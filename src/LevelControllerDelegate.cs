/*
 * Callbacks for showing an intro, passenger count updates, and win and lose coroutines.
 */
using System.Collections;

public interface LevelControllerDelegate
{
    bool shouldShowIntro();
    void passengersUpdated(int passengersTransported);
    IEnumerator gameWinRoutine();
    IEnumerator gameLoseRoutine();
}
