namespace MainXml
{
    /// <summary>
    /// A hint row of a level: its id, where it stands and the grid cell it points at.
    /// </summary>
    public class levelData
    {
        public string Id;
        public float PosX;
        public float PosY;
        public float TargetX;
        public float TargetY;
    }
}
