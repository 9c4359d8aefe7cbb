/*
 * Read-only float variable that gives the match time. In championship mode it uses the selected
 * stage's game time when that is positive; otherwise it uses a tuning timer chosen by game mode.
 */
using EB.Sequence;
using EB.Sequence.Runtime;

using EB.Sparx;

[MenuItem(Path="Variables/Game Mode Time", VariableType=typeof(float))]
public class SequenceVariable_GameModeTime : Variable
{
    public override object Value
    {
        get
        {
            // The attributes are read again on every get, so the value follows attribute changes
            // rather than being cached.
            var cTypeId = GameAttributes.GetValue(GameAttributes.AttributeType.Championship);
            var championshipMode = GameAttributes.GetChampionshipMode(cTypeId);

            bool isChampionship = championshipMode == GameAttributes.ChampionshipType.kOn;

            var modeTypeId = GameAttributes.GetValue(GameAttributes.AttributeType.Mode);
            var isMP = GameAttributes.GetMode(modeTypeId) == GameAttributes.ModeType.MP;
            
            var gameModeTypeId = GameAttributes.GetValue(GameAttributes.AttributeType.GameMode);
            var gameMode = GameAttributes.GetGameMode(gameModeTypeId);

            if (isChampionship) 
            {
                var stage = ChampionshipData.Instance.GetSelectedStage();

                // A stage time of zero or less falls through to the tuning timers; for example,
                // gameTime 0 under KillCount returns Timer_KillCount.
                if (stage.gameTime > 0)
                {
                    return (float)(stage.gameTime);
                }
            }

            float gameTime = 0;

            switch (gameMode)
            {
                case GameAttributes.GameModeType.KillCount:
                    gameTime = Tuning.Instance.Timer_KillCount;
                    break;
                case GameAttributes.GameModeType.SuddenDeath:
                    gameTime = Tuning.Instance.Timer_SuddenDeath;
                    break;
                // DeathMatch, TeamDeathMatch and any other mode all share Timer_DeathMatch.
                case GameAttributes.GameModeType.DeathMatch:
                case GameAttributes.GameModeType.TeamDeathMatch:
                default:
                    gameTime = Tuning.Instance.Timer_DeathMatch;
                    break;
            }
                
            return gameTime;
        }
        // Assignments are ignored; the value is always derived.
        set
        {

        }
    }
}
