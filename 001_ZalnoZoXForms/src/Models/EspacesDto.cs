/*
 * Describes one space entry: id, name, image, a System.Type held as Destination, and LocalAppNames
 * and AppEcpace values.
 */
using System;

namespace ZalnoZo.XForms.Models
{
    public class EspacesDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public Type Destination { get; set; }
        public LocalAppNames LocalName { get; set; }
        public AppEcpace LocalEcpace { get; set; }
    }
}
