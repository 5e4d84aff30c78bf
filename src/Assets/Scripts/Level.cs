/*
 * Plain data holder for one level: its number, a jagged array of 2D points as its layout, and two
 * integer times.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class Level
    {
        public int levelNumber;
        public Vector2[][] layout;
        public int avgTime, topTime;

        public Level(int levelNumber, Vector2[][] layout, int avgTime, int topTime)
        {
            this.levelNumber = levelNumber;
            // Keeps the caller's array reference rather than a copy, so later edits to that array
            // show here.
            this.layout = layout;
            this.avgTime = avgTime;
            this.topTime = topTime;
        }
    }
}
