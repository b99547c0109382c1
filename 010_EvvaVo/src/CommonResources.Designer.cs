namespace EvvaVo {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан при помощи StronglyTypedResourceBuilder
    // класс с помощью таких средств, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CommonResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CommonResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EvvaVo.CommonResources", typeof(CommonResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произвести сброс клавиатуры и Стоп!.
        /// </summary>
        internal static string EroorHint_RepAction {
            get {
                return ResourceManager.GetString("EroorHint_RepAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Канал сбросился после ошибки.  Выполните сброс оператора.
        /// </summary>
        internal static string ErrorHint_ChanRst {
            get {
                return ResourceManager.GetString("ErrorHint_ChanRst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверить конфигурацию управляющей программы (CNC.ini)..
        /// </summary>
        internal static string ErrorHint_CheckMConf {
            get {
                return ResourceManager.GetString("ErrorHint_CheckMConf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверить пароли для выполнения действия с УЧПУ..
        /// </summary>
        internal static string ErrorHint_CheckPassw {
            get {
                return ResourceManager.GetString("ErrorHint_CheckPassw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверить ошибки ПЛК и действия с ними..
        /// </summary>
        internal static string ErrorHint_CheckPlcEwi {
            get {
                return ResourceManager.GetString("ErrorHint_CheckPlcEwi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверить правильность функции нуль-точек, ошибки деления таблицы нуль-точек 
        ///и невыход из диапазона..
        /// </summary>
        internal static string ErrorHint_CheckZeroTbl {
            get {
                return ResourceManager.GetString("ErrorHint_CheckZeroTbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверить кинематику вызывающей программы и невыход за допустимый диапазон..
        /// </summary>
        internal static string ErrorHint_ChkKin {
            get {
                return ResourceManager.GetString("ErrorHint_ChkKin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверить таблицу инструментов и описание инструментов фрезерного станка, 
        ///неправильно выбранный диаметр фрезы..
        /// </summary>
        internal static string ErrorHint_ChkTools {
            get {
                return ResourceManager.GetString("ErrorHint_ChkTools", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не завершена или прервана процедура замены инструмента..
        /// </summary>
        internal static string ErrorHint_ChngTool {
            get {
                return ResourceManager.GetString("ErrorHint_ChngTool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполнить коррекцию РМ пакетом..
        /// </summary>
        internal static string ErrorHint_CorrMp {
            get {
                return ResourceManager.GetString("ErrorHint_CorrMp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверить ошибки ПЛК и действия с ними. Произвести коррекцию ПО ПЛК..
        /// </summary>
        internal static string ErrorHint_CorrPlc {
            get {
                return ResourceManager.GetString("ErrorHint_CorrPlc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Исправить управляющую программу (путь должен содержать только латинские символы, начинаться буквой.  Имя не может содержать символы «.», «,», «;» 
        ///недопустима кириллица. Недопустимо также превышение допустимого размера пути вместе с именем. 
        ///Вместо пробелов используйте _ (подчеркивания)..
        /// </summary>
        internal static string ErrorHint_CorrPrg {
            get {
                return ResourceManager.GetString("ErrorHint_CorrPrg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверить достаточность памяти для выполнения действия с УЧПУ..
        /// </summary>
        internal static string ErrorHint_FreeMem {
            get {
                return ResourceManager.GetString("ErrorHint_FreeMem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на УЧПУ был перезагружен, проверьте путь, путь не должен содержать пробелы, если требуется указать путь с пробелом, используйте &quot;&quot; кавычки.
        /// </summary>
        internal static string ErrorHint_KernRst {
            get {
                return ResourceManager.GetString("ErrorHint_KernRst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не загружена корректным образом управляющая программа. Если вариант загрузки 
        ///с панели — путь должен содержать только латинские символы, начинаться с буквы. Имя не может 
        ///содержать символы «.», «,», «;» — недопустимы пробелы и кириллица. Недопустимо превышение допустимого размера пути вместе с именем..
        /// </summary>
        internal static string ErrorHint_LoadNcPrgs {
            get {
                return ResourceManager.GetString("ErrorHint_LoadNcPrgs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неправильно настроен пакет PcNcServer. Проверьте правильность настроек (утилита PcNcSetup). 
        ///Проверьте загрузку параметров PcNcServer для сервера данного экземпляра..
        /// </summary>
        internal static string ErrorHint_LoadParams {
            get {
                return ResourceManager.GetString("ErrorHint_LoadParams", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверить наличие выполнения программы при попытке нормативного действия с УЧПУ. Выполнить прерывание управляющей программы..
        /// </summary>
        internal static string ErrorHint_NoActions {
            get {
                return ResourceManager.GetString("ErrorHint_NoActions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не введены исходные данные для выполнения корректирующего действия с управляющей программой..
        /// </summary>
        internal static string ErrorHint_RstNcPrg {
            get {
                return ResourceManager.GetString("ErrorHint_RstNcPrg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Заново открыть канал при ошибке передачи.  При повторениях ошибки используйте Ноу-Хау:
        ///&quot;для Пакет UCCWizard — сначала «Назад/ПВК», потом «Оф/Он».
        ///Для Пакет PcNcMap — сначала «Назад/ПВК», затем «ВЫГРУЗ!».
        ///.
        /// </summary>
        internal static string ErrorHint_SendMsg {
            get {
                return ResourceManager.GetString("ErrorHint_SendMsg", resourceCulture);
            }
        }
    }
}
