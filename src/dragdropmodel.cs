/*
 * Holds a string item, its string id, an int type and a cropped_base64 string.
 */
namespace ValmeTix
{
    public class dragdropmodel
    {
        public string div { get; set; }
        public string div_id { get; set; }
        public int div_type { get; set; }

        public string cropped_base64 { get; set; }
    }
}
