// Stand-in for the RekPlus engine's Message (a warning or error text of a calculation). The RekPlus plate
// recuperator engine is another vendor's program, not in this repository and not served by any registry.
namespace RekPlus
{
    public class Message
    {
        public Message(string content)
        {
            this.content = content;
        }

        public string content { get; set; }
    }
}
