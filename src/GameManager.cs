/// <summary>
/// Game-wide state reached through Singleton(): the registered MusicPlayer, pausing by stopping game
/// time, and the scene's PlayerGameLogic. It is a plain object, so it lasts across level loads.
/// </summary>
[System.Serializable]
public class GameManager
{
    private static GameManager singleton;
    private MusicPlayer musicPlayer;
    private PlayerGameLogic playerLogic;

    public static GameManager Singleton()
    {
        if (singleton == null)
            singleton = new GameManager();
        return singleton;
    }

    public virtual void SetMusicPlayer(MusicPlayer aMusicPlayer)
    {
        musicPlayer = aMusicPlayer;
    }

    public virtual MusicPlayer MusicPlayer()
    {
        return musicPlayer;
    }

    public virtual bool IsPaused()
    {
        return UnityEngine.Time.timeScale == 0;
    }

    /// <summary>
    /// Stops game time, so physics, FixedUpdate and timed waits stop while Update still runs.
    /// </summary>
    public virtual void PauseGame()
    {
        UnityEngine.Time.timeScale = 0;
    }

    public virtual void UnpauseGame()
    {
        UnityEngine.Time.timeScale = 1;
    }

    /// <summary>
    /// Finds the scene's PlayerGameLogic again after a level load has destroyed the last one.
    /// </summary>
    public virtual PlayerGameLogic PlayerLogic()
    {
        if (!playerLogic)
            playerLogic = (PlayerGameLogic) UnityEngine.Object.FindObjectOfType(typeof(PlayerGameLogic));
        return playerLogic;
    }
}
