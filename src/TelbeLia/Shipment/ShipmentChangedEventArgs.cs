/*
 * Arguments of AlbumMaker.ShipmentChangedEventHandler (AlbumMakerStructs.cs), which declares the
 * handler in namespace AlbumMaker; the class lives there for that reason.
 */
using System;

namespace AlbumMaker
{
	public class ShipmentChangedEventArgs : EventArgs
	{
	} // class ShipmentChangedEventArgs
} // namespace AlbumMaker
