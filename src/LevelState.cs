/*
 * Stores one level's progress: open flag, stars, score, play time, cleared flag and try count.
 */
using UnityEngine;

public class LevelState
{
    public int Id;
    public bool Open;
    public int Stars;
    public int Score;
    public float TimePlay; 
    public bool Cleared;
    public int Tries;

    public LevelState(int id, bool open, int stars, int score, float timePlay)
    {
        this.Id = id;
        this.Open = open;
        this.Stars = stars;
        this.Score = score;
        this.TimePlay = timePlay;
        // Cleared is not set here and stays false until other code marks the level finished.
        this.Tries = 0;
    }
}
