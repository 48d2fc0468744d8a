/*
 * Shows the file details and document metadata of the image open in one ImageEditorViewModel. File
 * name, folder, size and type are registered Catel properties that Refresh recomputes from the
 * editor's ImagePath. The metadata properties read and write straight through to the editor's
 * Image and keep no copy of their own. The constructor runs Refresh and then subscribes to the
 * editor's PropertyChanged. OnClosedAsync unsubscribes and drops the editor, after which the
 * metadata getters return null or zero and their setters do nothing.
 */
using Catel.Data;
using Catel.MVVM;
using ElveDex.Imaging.Codecs;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace ElveDex.Imaging.UI.ViewModels
{
  /// <summary>
  /// View-модель свойств изображения.
  /// </summary>
  public class ImageInfoViewModel : ViewModelBase
  {
    /// <summary>
    /// Set in the constructor and cleared in OnClosedAsync. Every pass-through property reaches the
    /// image through this field with null-conditional access, so a null here never throws.
    /// </summary>
    private ImageEditorViewModel activeImageEditor;

    #region Properties

    #region FileName

    /// <summary>
    /// Имя файла.
    /// </summary>
    public string FileName
    {
      get => GetValue<string>(FileNameProperty);
      // Only Refresh assigns this, as it does Location.
      private set => SetValue(FileNameProperty, value); 
    }

    /// <summary>
    /// Register the FileName property so it is known in the class.
    /// </summary>
    public static readonly PropertyData FileNameProperty =
      RegisterProperty(nameof(FileName), typeof(string));
    #endregion

    #region Location

    /// <summary>
    /// Расположение файла.
    /// </summary>
    public string Location
    {
      get => GetValue<string>(LocationProperty);
      private set => SetValue(LocationProperty, value); 
    }

    /// <summary>
    /// Register the Location property so it is known in the class.
    /// </summary>
    public static readonly PropertyData LocationProperty =
      RegisterProperty(nameof(Location), typeof(string));
    #endregion

    #region FileSize

    /// <summary>
    /// Размер файла.
    /// </summary>
    public long? FileSize
    {
      get => GetValue<long?>(FileSizeProperty);
      // Null when no file exists at ImagePath, for example for an image that has not been saved
      // yet.
      set => SetValue(FileSizeProperty, value); 
    }

    /// <summary>
    /// Register the FileSize property so it is known in the class.
    /// </summary>
    public static readonly PropertyData FileSizeProperty =
      RegisterProperty(nameof(FileSize), typeof(long?));
    #endregion

    #region TypeOfFile

    /// <summary>
    /// Filled by GetFileTypeByPath from the MIME type; any MIME type not listed there gives
    /// Unknown.
    /// </summary>
    public enum FileType {
      Unknown,
      Mvisx,
      Jpeg,
      Png,
      Tiff,
      Bmp,
    }

    /// <summary>
    /// Тип файла.
    /// </summary>
    public FileType TypeOfFile
    {
      get => GetValue<FileType>(TypeOfFileProperty);
      set => SetValue(TypeOfFileProperty, value); 
    }

    /// <summary>
    /// Register the TypeOfFile property so it is known in the class.
    /// </summary>
    public static readonly PropertyData TypeOfFileProperty =
      RegisterProperty(nameof(TypeOfFile), typeof(FileType));
    #endregion

    #region ContentStatus

    /// <summary>
    /// Статус.
    /// </summary>
    public string ContentStatus
    {
      // Null when there is no editor or the editor has no Image.
      get => activeImageEditor?.Image?.ContentStatus;
      set
      {
        // Equals(object, object) treats two nulls as equal, so assigning the same value neither
        // writes to the image nor raises a change.
        if (Equals(value, this.ContentStatus))
        {
          return;
        }
        // With no image, the new value is silently dropped and no change is raised.
        if (this.activeImageEditor?.Image == null)
        {
          return;
        }
        activeImageEditor.Image.ContentStatus = value;
        // Catel does not track this property because it is not registered, so the change is raised
        // by hand. Description, Subject, Keywords and ImageTitle follow the same pattern.
        RaisePropertyChanged(() => ContentStatus);
      }
    }

    #endregion

    #region Description

    /// <summary>
    /// Описание.
    /// </summary>
    public string Description
    {
      get => activeImageEditor?.Image?.Description;
      set
      {
        if (Equals(value, this.Description))
        {
          return;
        }
        if (this.activeImageEditor?.Image == null)
        {
          return;
        }
        activeImageEditor.Image.Description = value;
        RaisePropertyChanged(() => Description);  
      }
    }

    #endregion

    #region Subject

    /// <summary>
    /// Тема.
    /// </summary>
    public string Subject
    {
      get => activeImageEditor?.Image?.Subject;
      set
      {
        if (Equals(value, this.Subject))
        {
          return;
        }
        if (this.activeImageEditor?.Image == null)
        {
          return;
        }
        activeImageEditor.Image.Subject = value;
        RaisePropertyChanged(() => Subject);  
      }
    }

    #endregion

    #region Keywords

    /// <summary>
    /// Ключевые слова.
    /// </summary>
    public string Keywords
    {
      get => activeImageEditor?.Image?.Keywords;
      set
      {
        if (Equals(value, this.Keywords))
        {
          return;
        }
        if (this.activeImageEditor?.Image == null)
        {
          return;
        }
        activeImageEditor.Image.Keywords = value;
        RaisePropertyChanged(() => Keywords);  
      }
    }

    #endregion

    #region ImageTitle

    /// <summary>
    /// Наименование изображения.
    /// </summary>
    public string ImageTitle
    {
      get => activeImageEditor?.Image?.ImageTitle;
      set
      {
        if (Equals(value, this.ImageTitle))
        {
          return;
        }
        if (this.activeImageEditor?.Image == null)
        {
          return;
        }
        activeImageEditor.Image.ImageTitle = value;
        RaisePropertyChanged(() => ImageTitle);  
      }
    }

    #endregion

    #region Revision

    /// <summary>
    /// Редакция.
    /// </summary>
    public int Revision
    {
      // Read-only, and 0 when there is no image. Like the other getters below, it is re-read only
      // when RaisePropertyChanged(string.Empty) is raised.
      get => activeImageEditor?.Image?.Revision ?? 0;
    }

    #endregion

    #region Creator

    /// <summary>
    /// Создатель.
    /// </summary>
    public string Creator
    {
      get => activeImageEditor?.Image?.Creator;
    }

    #endregion

    #region Created

    /// <summary>
    /// Дата создания.
    /// </summary>
    public DateTime? Created
    {
      get => activeImageEditor?.Image?.Created;      
    }

    #endregion

    #region LastModifiedBy

    /// <summary>
    /// Автор последнего изменения.
    /// </summary>
    public string LastModifiedBy
    {
      get => activeImageEditor?.Image?.LastModifiedBy;      
    }

    #endregion

    #region LastModified

    /// <summary>
    /// Дата модификации.
    /// </summary>
    public DateTime? LastModified
    {
      get => activeImageEditor?.Image?.LastModified;
    }

    #endregion

    #endregion

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="activeImageEditor">Открытый редактор изображения</param>
    public ImageInfoViewModel(ImageEditorViewModel activeImageEditor)
    {
      // The field must be set before Refresh, because Refresh reads it. Subscribing comes last, so
      // the initial refresh does not depend on events.
      this.activeImageEditor = activeImageEditor;
      Refresh();
      activeImageEditor.PropertyChanged += OnImageEditorPropertyChanged;
    }

    private void OnImageEditorPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName) {
        // A new Image changes only the pass-through properties. The empty name tells bindings that
        // every property changed.
        case nameof(ImageEditorViewModel.Image): 
          RaisePropertyChanged(string.Empty);
          break;
        // A new path changes the file details, so Refresh recomputes them; it also raises the
        // change for all properties.
        case nameof(ImageEditorViewModel.ImagePath): 
          Refresh();
          break;
      }
    }

    /// <summary>
    /// Вызывается при закрытии view-модели.
    /// </summary>
    protected override Task OnClosedAsync(bool? result)
    {
      // Without unsubscribing, the editor would keep this view model alive and go on calling the
      // handler after close.
      this.activeImageEditor.PropertyChanged -= OnImageEditorPropertyChanged;
      activeImageEditor = null;
      return base.OnClosedAsync(result);
    }

    private FileType GetFileTypeByPath(string path)
    {
      // Both mvisx MIME variants map to Mvisx. If the helper returns "image/png", the result is
      // Png.
      switch (Utils.MimeTypeFromPath(path)) {
        case "image/jpeg": return FileType.Jpeg;
        case "image/png": return FileType.Png;
        case "image/bmp": return FileType.Bmp;
        case "image/tiff": return FileType.Tiff;
        case "application/x.mvisx":
        case "application/x.mvisx; type=standalone": 
          return FileType.Mvisx;
        default: return FileType.Unknown;
      }
    }

    private void Refresh()
    {
      if (activeImageEditor != null) {
        // The FileInfo constructor throws for a null or empty path, so ImagePath must hold a path
        // whenever Refresh runs with an editor present.
        var fileInfo = new FileInfo(activeImageEditor.ImagePath);
        FileName = fileInfo.Name;
        Location = fileInfo.DirectoryName;
        // FileInfo.Length throws when the file is missing, which is why Exists is checked first.
        FileSize = fileInfo.Exists ? (long?) fileInfo.Length : null;
        // Only the name is passed, so the type is decided from the file name rather than the
        // file's content.
        TypeOfFile = GetFileTypeByPath(fileInfo.Name);
      }
      // This is raised even when the editor is null, so bindings still re-read the properties and
      // get their null and zero defaults.
      RaisePropertyChanged(string.Empty);
    }
  }
}
