/*
 * One log record for the server: what happened (e.g. "clearstage") and its number (the stage).
 */
namespace ActTransmission
{
    public class PostData
    {
        public readonly string type;
        public readonly int value;

        public PostData(string type, int value)
        {
            this.type = type;
            this.value = value;
        }
    }
}
