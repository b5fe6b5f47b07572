/*
 * Adds no members: it is Naehrstoffe under its own name, IsEmpty included.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class DuengeInfoSummary : Naehrstoffe
    {
    }
}
