/*
 * Empty Charctor subclass with only a parameterless constructor.
 */
using Microsoft.DirectX;

namespace AltaZa
{
	internal class EnousanTyuji : Charctor
	{
		public EnousanTyuji()
		{
		}
	}
}
