// Stand-in for the Game Jolt API's GameJolt.API.Objects.Trophy (not the real package): one trophy as the server describes it.
namespace GameJolt.API.Objects
{
    public class Trophy
    {
        public int ID { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Difficulty { get; set; }

        public bool Unlocked { get; set; }
    }
}
