/*
 * An empty class: it declares no fields, properties or methods.
 */
using Microsoft.DirectX;
using System.Windows.Forms;

namespace AltaZa
{
    class FairyCreateManager
    {
    }
}
