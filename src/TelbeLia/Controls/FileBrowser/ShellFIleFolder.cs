using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;

namespace TelbeLia.Controls.FileBrowser
{
    #region File & Dir

    /// <summary>
    /// This interface is for shell items which have the option of
    /// providing a file stream as well as a simple file-oriented
    /// storage object. It is the responsibility of the client to
    /// free up the <see cref="System.IO.Stream"/>.
    /// </summary>
    public interface IFileInfoProvider
    {
        /// <summary>
        /// Provides a way to retrieve a file item from a shell item.
        /// </summary>
        /// <returns>The file information from the item.</returns>
        ShellAPI.STATSTG GetFileInfo();

        /// <summary>
        /// Provides the caller with the filestream for the file
        /// represented by the implementor.
        /// </summary>
        /// <returns>
        /// A <see cref="System.IO.Stream"/> containing the accessible
        /// part of the file's contents.
        /// </returns>
        Stream GetFileStream();
    }

    /// <summary>
    /// This interface presumes that the shell item this is being retrieved
    /// for is already impersonating a different shell item's property
    /// interface, so that we can change the details for one specific
    /// item; for situations in which we need to retrieve an item different
    /// than the one that the interface in force was retrieved from.
    /// Example: ShellFileDepot.
    /// </summary>
    public interface IFileInfoProvider2 : IFileInfoProvider
    {
        /// <summary>
        /// Variation of <see cref="IFileInfoProvider.GetFileInfo"/>.
        /// </summary>
        /// <param name="item">
        /// The file information for this item will be retrieved.
        /// </param>
        /// <returns>The file information from the item.</returns>
        IStream GetFileInfo(ShellItem item);

        /// <summary>
        /// Variation of <see cref="IFileInfoProvider.GetFileStream"/>.
        /// </summary>
        /// <param name="item">
        /// The file information for this item will be retrieved.
        /// </param>
        /// <returns>
        /// A <see cref="System.IO.Stream"/> containing the accessible
        /// part of the file's contents.
        /// </returns>
        Stream GetFileStream(ShellItem item);
    }

    /// <summary>
    /// Very similar to <see cref="IFileInfoProvider"/>, but particular
    /// to FolderItems and/or IStorages -- although we do not have direct
    /// support for IStorage, the GetDirInfo() method is *similar* in
    /// maybe caller behavior to those interfaces, so this interface
    /// is provided anyway. IStreams are retrieved in
    /// <see cref="IFileInfoProvider.GetFileStream"/>.
    /// </summary>
    /// <remarks>
    /// A separate interface exists in case certain item types only
    /// support IStorage-esque access/file system access would go crazy
    /// if we tried to treat those as regular files anyway.
    /// </remarks>
    public interface IDirInfoProvider
    {
        /// <summary>
        /// Provides a way to retrieve a shellobject from a ShellFileSystemFolder
        /// as if it were a folder.
        /// </summary>
        /// <returns>The file information from the item.</returns>
        ShellAPI.STATSTG GetDirInfo();
    }

    /// <summary>
    /// Similar to <see cref="IFileInfoProvider2"/>.
    /// </summary>
    public interface IDirectoryInfoProvider2 : IDirInfoProvider
    {
        /// <summary>
        /// Variation of <see cref="IDirInfoProvider.GetDirInfo"/>
        /// </summary>
        /// <param name="item">
        /// The file information for this item will be retrieved.
        /// </param>
        /// <returns>The file information from the item.</returns>
        IStorage GetDirInfo(ShellItem item);
    }

    #endregion
}
