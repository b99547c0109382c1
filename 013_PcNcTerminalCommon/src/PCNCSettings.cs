/*
 * Base class for settings: each subclass is stored in its own XML file in a Settings folder next
 * to the executable. When that file is missing, it is first seeded from a shared resource of the
 * same name. Load chooses between reading FileName directly and LoadFromCommonResource, which
 * writes the resource to FileName and then reads it back, so both paths end in LoadFrom and
 * LoadSettings. Save writes through SaveAs and reports a failure to the user.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using EvvaVo;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Базовый класс для настроек. Из этого класса выводятся все настройки:
    /// настройки интерфейса, настройки машины и т.д.
    /// PCNCSettings - общий и предоставляет основные функции для дочерних классов.
    /// </summary>
    public class PCNCSettings
    {
        /// <summary>
        /// Returns SaveAs's result. When that result is false, Save first shows a modal error box,
        /// while SaveAs alone reports nothing.
        /// </summary>
        public bool Save()
        {
            bool ok = SaveAs(FileName);

            if(!ok)
            {
                PCNCMessageBox.Show("Отказано в доступе к файлу настроек " + FileName + ".\n" +
                    "Терминал установлен и настроен неправильно! Обратитесь к наладчику системы.\n" +
                    "Дальнейшая работа не рекомендуется и может быть продолжена только на свой страх и риск!", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return ok;
        }

        /// <summary>
        /// Evaluated once per instance at construction, from the directory the application was
        /// started from.
        /// </summary>
        private string _SettingsDir = Path.Combine(Application.StartupPath, "Settings");
        [Browsable(false)]
        public string FileName
        {
            get
            {
                // GetType() gives the runtime type, so each subclass gets its own file. For
                // example, an InterfaceSettings instance maps to Settings\InterfaceSettings.xml
                // under the startup folder.
                return Path.Combine(_SettingsDir, GetType().Name + ".xml");
            }
        }

        public bool SaveAs(string filename)
        {
            return EvvaVo.PcNcSaveLoad.SaveXml(this, filename, false);
        }

        static public bool LoadSettings(PCNCSettings settings, string filename)
        {
            bool ok = true;

            // Both branches below return LoadXml's result unchanged.
            ok = EvvaVo.PcNcSaveLoad.LoadXml(settings, filename);

            if (!ok)
                return false;
            return ok;
        }

        public bool Load()
        {
            // если нету файла, который указывает на настройки пользователя, грузим те, что поставляются общей комплектацией
            if (!System.IO.File.Exists(FileName))
            {
                // The resource key is the runtime type name, the same name FileName uses for the
                // file.
                return LoadFromCommonResource(GetType().Name);
            }
            return LoadFrom(FileName);
        }

        public bool LoadFrom(string filename)
        {
            return LoadSettings(this, filename);
        }

        public bool LoadFromCommonResource(string name)
        {
            // If the folder cannot be created, the failure is logged, shown in a box and added to
            // the message log. The method then returns false without trying to load.
            if (!Directory.Exists(_SettingsDir))
            {
                try
                {
                    Directory.CreateDirectory(_SettingsDir);
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    PCNCMessageBox.Show("Отказано в доступе к каталогу с параметрами настройки.\n" +
                        "Терминал установлен и настроен неправильно! Просьба, обратитесь к разработчику.\n" +
                        "Дальнейшая работа не рекомендуется и может быть продолжена только на свой страх и риск!", 
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Singleton<MessageLog>.Instance.AddError("Отказано в доступе к каталогу с параметрами настройки");
                    return false;
                }
            }

            object content = Singleton<CommonResourceManager>.Instance.GetObject(name);
            // When no resource exists under this name, it returns false and leaves the file system
            // untouched.
            if (content == null)
                return false;

            try
            {
                // FileMode.Create creates the file or truncates an existing one.
                // StreamWriter.Write(object) writes the content's string form. Only
                // UnauthorizedAccessException is caught, so other I/O exceptions reach the caller.
                using (var fileStream = new FileStream(FileName, FileMode.Create))
                {
                    using (var writer = new StreamWriter(fileStream))
                    {
                        writer.Write(content);
                    }
                }
            }
            catch (UnauthorizedAccessException e)
            {

                Logger.LogException(e);
                PCNCMessageBox.Show("Отказано в доступе к файлу " + FileName + "\n" +
                    "Терминал установлен и настроен неправильно! Просьба, обратитесь к разработчику.\n" +
                    "Дальнейшая работа не рекомендуется и может быть продолжена только на свой страх и риск!", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Singleton<MessageLog>.Instance.AddError("Отказано в доступе к файлу " + FileName + " с параметрами настройки");
            }
            

            // This is reached even after an access error, so the result depends on whatever
            // FileName holds at that point.
            return LoadFrom(FileName);
        }
    }
}
