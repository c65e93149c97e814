namespace Protocol
{
    /// <summary>
    /// One player of a game: the Id in the game (1 to 4), the login, money and transports.
    /// </summary>
    public class GamerInfo
    {
        public int Id { get; set; }
        public string Login { get; set; }
        public int Money { get; set; }
        public int Plane { get; set; }
    }
}
