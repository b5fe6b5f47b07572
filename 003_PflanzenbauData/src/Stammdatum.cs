/*
 * Plain record of three strings: Id, a separate UUID, and Name.
 */
namespace Pflanzenbau.Data
{
    public class Stammdatum
    {
        public string Id { get; set; }
        public string UUID { get; set; }
        public string Name { get; set; }
    }
}
