/*
 * Three text-editing forms built on LabServerForm with a rich text box. LabSimpleTextForm edits
 * local text files: Load and Save set _filename, and Apply rewrites that file.
 * LabSimpleTextViewForm reuses it with everything but Save disabled. LabSimpleEditForm fetches an
 * NC program through the server's file manager, possibly later through the FileLoaded event, whose
 * content is marshalled onto the UI thread. Its Apply sends the text back to the NC inside a
 * session, guarded by a use counter. Its load and save buttons also exchange the text with a PC
 * file or the clipboard.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.IO;
using System.Windows.Forms;
using EvvaVo;
namespace WinNcTestApp
{
  /// <summary>
  /// Форма для редактирования тестового текста
  /// </summary>
  public class LabSimpleTextForm : LabServerForm<LabRichTextBox>
  {
    /// <summary>
    /// Path of the last file loaded or saved. Apply writes here and does nothing while it is empty.
    /// </summary>
    string _filename = "";

    public LabSimpleTextForm(string text) : base(null, "LabSimpleTextForm")
    {
      _server = null;
      _init_title = "Редактирование ";

      button_OK.Text = "Применить";
      // Apply stays disabled until a load or save has set _filename.
      button_OK.Enabled = false;
      button_Load.Text = "Загрузить ...";
      button_Save.Text = "Сохранить ...";
      button_Load_xml.Text = "Загр. из БО";
      button_Load_xml.Enabled = true;
      button_Save_xml.Text = "Сохр. в БО";
      button_Save_xml.Enabled = true;

      button_Close.Text = "Закрыть";

      this.Text = _init_title;

      _control.Text = text;
    }

    protected override void Apply()
    {
      if (String.IsNullOrEmpty(_filename))
        return;

      try
      {
        // The file is written with LabConst.utf8_encoding, whatever encoding it was read in.
        File.WriteAllText(_filename, _control.Text, LabConst.utf8_encoding);
      }
      catch
      {
        MessageBox.Show("Не удалось сохранить файл " + _filename, "Исключение", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    protected override void LoadFromFile()
    {
      try
      {
        using (var dlg = new OpenFileDialog())
        {
          dlg.Filter = "Текстовые файлы (*.txt)|*.txt";
          dlg.FilterIndex = 1;
          if (dlg.ShowDialog() != DialogResult.OK)
            return;

          _filename = dlg.FileName;
        }

        // buf is passed by ref to FindTextEncoding, so the bytes decoded below are whatever that
        // call leaves in it.
        byte[] buf = File.ReadAllBytes(_filename);

        Encoding encoding = Encoding.ASCII;
        if (!TextUtilites.FindTextEncoding(ref buf, true, out encoding))
        {
          MessageBox.Show("Не удалось распознать кодировку файла " + _filename, "Кодировка", MessageBoxButtons.OK, MessageBoxIcon.Error);
          // Forgetting the file name here keeps Apply from writing to a file whose encoding was
          // not recognised.
          _filename = "";
          this.Text = _init_title + _filename;
          return;
        }

        _control.Text = encoding.GetString(buf);
        button_OK.Enabled = true;
      }
      catch
      {
        MessageBox.Show("Не удалось загрузить файл " + _filename, "Исключение", MessageBoxButtons.OK, MessageBoxIcon.Error);
        // The message above still names the failed file, because _filename is cleared only
        // afterwards.
        _filename = "";
      }

      // This line is not reached when the dialog is cancelled, because that return leaves before
      // the title is updated.
      this.Text = _init_title + _filename;
    }

    protected override void SaveToFile()
    {
      try
      {
        using (var dlg = new SaveFileDialog())
        {
          dlg.Filter = "Текстовые файлы (*.txt)|*.txt";
          dlg.FilterIndex = 1;
          dlg.FileName = _filename;
          if (dlg.ShowDialog(this) != DialogResult.OK)
            return;

          File.WriteAllText(dlg.FileName, _control.Text, LabConst.utf8_encoding);
          // _filename and the Apply button change only after the write succeeds, so later Apply
          // calls target the saved path.
          _filename = dlg.FileName;
          button_OK.Enabled = true;
        }
      }
      catch
      {
        MessageBox.Show("Не удалось сохранить файл " + _filename, "Исключение", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }
  }


  /// <summary>
  /// Форма для просмотра тестового текста
  /// </summary>
  public class LabSimpleTextViewForm : LabSimpleTextForm
  {
    /// <summary>
    /// The base constructor runs first and sets the text. This constructor then renames the form,
    /// retitles it and disables every button except Save.
    /// </summary>
    public LabSimpleTextViewForm(string text) : base(text)
    {
      _control_name = "LabSimpleTextViewForm";
      _init_title = "Просмотр ";
      this.Text = _init_title;

      button_OK.Enabled = false;
      button_Load.Enabled = false;
      button_Save.Enabled = true;
      button_Load_xml.Enabled = false;
      button_Save_xml.Enabled = false;
    }
  }

  /// <summary>
  /// Форма для редактирования nc-файлов
  /// </summary>
  public class LabSimpleEditForm : LabServerForm<LabRichTextBox>
  {
    /// <summary>
    /// Full NC path plus its directory and short name. The short name is the default name in
    /// SaveToFile, and an empty one disables saving.
    /// </summary>
    protected string _nc_filename;
    protected string _nc_dirName;
    protected string _nc_shortFileName;

    public LabSimpleEditForm(AbstractServer server, string ncFilename) : base(server, "LabSimpleEditForm")
    {
      _server = server;
      _nc_filename = ncFilename;
      _nc_dirName = "";
      _nc_shortFileName = "";
      _init_title = "Редактирование ";

      button_OK.Text = "Применить";
      button_Load.Text = "Загр. из PC ...";
      button_Save.Text = "Сохр. на PC ...";
      button_Load_xml.Text = "Загр. из БО";
      // The clipboard button is enabled only when the clipboard holds text. If Clipboard.GetText
      // throws, for example off an STA thread, the button is disabled.
      string s = "";
      try
      {
        s = System.Windows.Forms.Clipboard.GetText(System.Windows.Forms.TextDataFormat.Text);
        button_Load_xml.Enabled = !String.IsNullOrEmpty(s);
      }
      catch
      {
        button_Load_xml.Enabled = false;
      }
      button_Save_xml.Text = "Сохр. в БО";
      button_Save_xml.Enabled = true;

      button_Close.Text = "Закрыть";

      AbstractProgramFile pFile = null;
      // Loading proceeds only if every step succeeds: a server and file manager exist, the name is
      // non-empty and splits into directory and file, and AddProgramFile registers it. Otherwise
      // the form becomes a read-only error display.
      if (_server != null && _server.FileManager != null && (!String.IsNullOrEmpty(_nc_filename)) &&
          TextUtilites.GetNcDirAndFileName(_nc_filename, out _nc_dirName, out _nc_shortFileName) &&
          _server.FileManager.AddProgramFile(ncFilename, out pFile) == ErrorCodes.NoError && pFile != null)
      {
        // The handler is subscribed before IsLoaded is checked, so a load that completes
        // afterwards still reaches it.
        pFile.FileLoaded += new EventHandler<EventArgs>(file_FileLoaded);

        if (pFile.IsLoaded)
        {
          // Removing with a new delegate instance works because delegates compare equal by target
          // and method.
          pFile.FileLoaded -= new EventHandler<EventArgs>(file_FileLoaded);
          LoadFile(pFile);
        }

        this.Text = "Редактирование " + ncFilename;
      }
      else
      {
        _nc_filename = "";
        this.Text = "Редактирование";
        _control.ReadOnly = true;
        _control.Text = "Не удалось прочитать файл " + ncFilename;
        button_OK.Enabled = false;
        button_Save.Enabled = false;
      }
    }

    void file_FileLoaded(object sender, EventArgs e)
    {
      // FileLoaded may arrive on another thread. LoadFile(string) handles marshalling to the UI
      // thread.
      LoadFile(sender as AbstractProgramFile);
    }

    protected virtual void LoadFile(AbstractProgramFile file)
    {
      if (file == null)
        return;

      LoadFile(file.Content);
      // The file is removed once its content is taken, which pairs with the AddProgramFile call in
      // the constructor.
      _server.FileManager.RemoveProgramFile(file);
    }

    protected virtual void LoadFile(string content)
    {
      try
      {
        // Off the UI thread, BeginInvoke queues the load without blocking. Any exception here,
        // such as from a form without a handle, is swallowed.
        if (this.InvokeRequired)
        {
          DlgString d = new DlgString(InternalLoadFile);
          this.BeginInvoke(d, new object[] { content });
        }
        else
          InternalLoadFile(content);
      }
      catch
      {
      }
    }

    protected virtual void InternalLoadFile(string content)
    {
      _control.ReadOnly = false;
      _control.Text = content;
    }

    protected override void DestroyControl() { }

    /// <summary>
    /// применить данные
    /// </summary>
    protected override void Apply()
    {
      if (_server == null || _server.NcFunctions == null || _server.ConnectState != ConnectStates.Connected)
        return;

      // Declared outside the try so the catch block can still end the session and release the
      // counter.
      Guid sessionGuid = Guid.Empty;
      bool useCounted = false;
      try
      {
        // начало сеанса записи в СЧПУ
        sessionGuid = _server.StartOfSession(SessionReasons.CopyFileToNC);

        int countRefFrom1 = 0;
        // The use counter acts as a lock. After this increment, a count above 1 means another
        // holder exists, so the increment is undone and nothing is written.
        ErrorCodes nc_err = _server.NcFunctions.IncrementUseCounter(_nc_filename, out countRefFrom1);
        if (nc_err != ErrorCodes.NoError)
        {
          MessageBox.Show("Не удалось занять файл " + _nc_filename, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
          _server.EndOfSession(sessionGuid);
          return;
        }
        // Records that a decrement is owed, so the catch block knows whether to release the
        // counter.
        useCounted = true;

        if (countRefFrom1 > 1)
        {
          MessageBox.Show("Файл " + _nc_filename + " занят", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
          // закончить сеанс записи в СЧПУ
          _server.NcFunctions.DecrementUseCounter(_nc_filename, out countRefFrom1);
          useCounted = false;
          _server.EndOfSession(sessionGuid);

          return;
        }

        // записать в СЧПУ
        ErrorCodes file_err = _server.FileManager.WriteNcFile(_nc_filename, _control.Text, sessionGuid);
        // закончить сеанс записи в СЧПУ
        _server.EndOfSession(sessionGuid);
        // The session ends and the counter is released before the result is checked, so a failed
        // write leaves neither held.
        _server.NcFunctions.DecrementUseCounter(_nc_filename, out countRefFrom1);
        useCounted = false;

        if (file_err != ErrorCodes.NoError)
        {
          MessageBox.Show("Не удалось записать файл " + _nc_filename + " в СЧПУ", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }

        MessageBox.Show("Файл " + _nc_filename + " успешно передан в СЧПУ", "Информация", MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      catch
      {
        // DecrementUseCounter, EndOfSession or MessageBox.Show can throw here as well; the inner
        // catch keeps that from escaping the handler.
        try
        {
          // sessionGuid can still be Guid.Empty here if StartOfSession itself threw.
          if (useCounted)
          {
            int countLeft;
            _server.NcFunctions.DecrementUseCounter(_nc_filename, out countLeft);
          }
          // закончить сеанс записи в СЧПУ
          _server.EndOfSession(sessionGuid);

          MessageBox.Show("Не удалось записать файл " + _nc_filename + " в СЧПУ", "Исключение", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        catch
        {
        }
      }
    }

    protected override void LoadFromFile()
    {
      // Kept local so that loading from the PC leaves _nc_filename, the Apply target, unchanged.
      string filename = "";
      try
      {
        using (var dlg = new OpenFileDialog())
        {
          dlg.Filter = "Все файлы (*.*)|*.*";
          dlg.FilterIndex = 1;
          if (dlg.ShowDialog() != DialogResult.OK)
            return;

          filename = dlg.FileName;
        }

        byte[] buf = File.ReadAllBytes(filename);

        Encoding encoding = Encoding.ASCII;
        // On an unrecognised encoding the editor text is left untouched.
        if (!TextUtilites.FindTextEncoding(ref buf, true, out encoding))
        {
          MessageBox.Show("Не удалось распознать кодировку файла " + filename, "Кодировка", MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }

        _control.Text = encoding.GetString(buf);
      }
      catch
      {
        MessageBox.Show("Не удалось загрузить файл " + filename, "Исключение", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    protected override void SaveToFile()
    {
      if (String.IsNullOrEmpty(_nc_shortFileName))
        return;

      try
      {
        using (var dlg = new SaveFileDialog())
        {
          dlg.Filter = "Все файлы (*.*)|*.*";
          dlg.FilterIndex = 1;
          // The dialog is prefilled with the NC program's short name.
          dlg.FileName = _nc_shortFileName;
          if (dlg.ShowDialog(this) != DialogResult.OK)
            return;

          File.WriteAllText(dlg.FileName, _control.Text, LabConst.utf8_encoding);
        }
      }
      catch
      {
        MessageBox.Show("Не удалось сохранить файл " + _nc_shortFileName + " на PC", "Исключение", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    protected override void LoadFromXml()
    {
      // Replaces the whole editor text with the clipboard's plain text.
      _control.Text = System.Windows.Forms.Clipboard.GetText(System.Windows.Forms.TextDataFormat.Text);
    }

    protected override void SaveToXml()
    {
      try
      {
        // Clipboard.SetText throws on an empty string, so an empty editor ends in the empty catch
        // and the clipboard stays unchanged.
        System.Windows.Forms.Clipboard.SetText(_control.Text);
      }
      catch
      {
      }
    }

  }
}
