/*
 * Points at a field by id, with the area worked on it in hectares.
 */
namespace Pflanzenbau.Data
{
    public class SchlagReference
    {
        public string SchlagId { get; set; }
        public double BearbeitungsFlaecheInHa { get; set; }
    }
}
