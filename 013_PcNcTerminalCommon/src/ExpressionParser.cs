/*
 * Evaluates an arithmetic expression string into a double by recursive descent, with trigonometric
 * functions taking and returning degrees. Evaluate resets the shared cursor fields, and GetToken
 * advances them one lexeme at a time into _token and _tokType. Each EvalExp level calls the next
 * higher-precedence level and leaves the first unconsumed token in _token for its caller.
 * Precedence runs, from lowest, through + and -, then *, / and %, then right-associative ^, then
 * one unary sign, then parentheses and atoms. Errors are thrown as ParserException from SyntaxErr,
 * and Evaluate turns them into an ExprParserErrors code; it also rejects NaN and infinite results.
 */
using EvvaVo;
using System;

//Все константы считаем в градусах
namespace PcNcTerminalCommon
{
    /// <summary>
    /// Парсер арифметических выражений
    /// </summary>
    public class ExpressionParser
    {
        #region Типы и внутренние классы

        /// <summary>
        /// Carries an ExprParserErrors code out of any depth of the recursion. SyntaxErr throws it,
        /// and Evaluate catches it.
        /// </summary>
        private class ParserException : ApplicationException
        {
            private ExprParserErrors _err;
            public ParserException(ExprParserErrors err)
            {
                _err = err;
            }
            public ExprParserErrors ErrorCode { get { return _err; } }
        }

        /// <summary>
        /// Codes returned by Evaluate. OK marks success, and GetErrorText also reports "OK" for any
        /// value it does not list.
        /// </summary>
        public enum ExprParserErrors
        {
            SYNTAX = 0,         //синтаксическая ошибка
            UNBALPARENS,        //нарушение баланса скобок
            BRACE_EXPECTED,     //требуется скобка
            NOEXP,              //нет выражения
            DIVBYZERO,          //деление на ноль
            FUNC_NOT_FOUND,     //константа или функция не найдена
            NAN_OR_INFINITY,    //нарушение области определения функции
            OK
        }

        //типы лексем
        private enum Types { NONE, DELIMITER, NAME, NUMBER };

        #endregion

        //имена констант
        private String[] _constNames = { "PI" };

        //имена функций
        private String[] _funcNames = { "SQRT", "SIN", "COS", "TAN", "ASIN", "ACOS", "ATAN", "SINH", "COSH", "TANH", "FABS", "CEIL", "FLOOR", "ROUND", "EXP" };

        //текущее выражение
        private string _expr;
        //индекс текущего символа в выражении
        private int _exprIdx;

        //текущая лексема
        private string _token;
        //тип текущей лексемы
        private Types _tokType;

        #region Методы

        /// <summary>
        /// Вычислить выражение из строки
        /// </summary>
        /// <param name="expstr">Выражение</param>
        /// <param name="val">Результат</param>
        /// <returns>Код ошибки</returns>
        public ExprParserErrors Evaluate(String expstr, out double val)
        {
            // Each call starts from index 0 of the new string, so one instance can be reused for
            // successive expressions. Because the cursor fields are shared, calls on one instance
            // must not overlap.
            _expr = expstr;
            _exprIdx = 0;

            try
            {
                // Primes _token with the first lexeme. An empty or whitespace-only string yields
                // an empty token and NOEXP.
                GetToken();
                if (_token == "")
                {
                    val = 0;
                    return ExprParserErrors.NOEXP;
                }

                EvalExp1(out val);
                // Anything left after a complete expression is a syntax error. For "2 3" the parse
                // stops at 2 with _token "3", and "2=3" stops at "=", which IsDelim accepts but no
                // level evaluates.
                if (_token != "")
                {
                    return ExprParserErrors.SYNTAX;
                }

                // Results such as SQRT(-1), which is NaN, or EXP(1000), which is infinity, are
                // reported as NAN_OR_INFINITY with val set to 0.
                if (Double.IsNaN(val) || Double.IsInfinity(val))
                {
                    val = 0;
                    return ExprParserErrors.NAN_OR_INFINITY;
                }

                return ExprParserErrors.OK;
            }
            catch (ParserException ex)
            {
                Logger.LogException(ex);
                val = 0;
                return ex.ErrorCode;
            }
        }

        /// <summary>
        /// Entry point used both for the whole expression and for function arguments. It only
        /// forwards to the additive level.
        /// </summary>
        private void EvalExp1(out double result)
        {
            EvalExp2(out result);
        }

        /// <summary>
        /// Handles + and - from left to right, folding each new term into result. For example,
        /// "10-4-3" computes (10-4)-3 = 3.
        /// </summary>
        private void EvalExp2(out double result)
        {
            string op;
            double hold;

            EvalExp3(out result);

            while ((op = _token) == "+" || op == "-")
            {
                GetToken();
                EvalExp3(out hold);
                switch (op)
                {
                    case "-":
                        result = result - hold;
                        break;
                    case "+":
                        result = result + hold;
                        break;
                }
            }
        }

        /// <summary>
        /// Handles *, / and % from left to right, after EvalExp4 has already bound any ^. Division
        /// is refused only when the divisor is exactly 0. % truncates both sides to Int32, so "7.9
        /// % 2.5" gives 7 % 2 = 1, and "5 % 0.5" is refused because 0.5 truncates to 0.
        /// </summary>
        private void EvalExp3(out double result)
        {
            string op;
            double hold = 0;

            EvalExp4(out result);

            while ((op = _token) == "*"
                    || op == "/"
                    || op == "%")
            {
                GetToken();
                EvalExp4(out hold);
                switch (op)
                {
                    case "*":
                        result = result * hold;
                        break;
                    case "/":
                        if (hold == 0) SyntaxErr(ExprParserErrors.DIVBYZERO);
                        result = result / hold;
                        break;
                    case "%":
                        if ((Int32)hold == 0) SyntaxErr(ExprParserErrors.DIVBYZERO);
                        result = (Int32)result % (Int32)hold;
                        break;
                }
            }
        }

        /// <summary>
        /// ^ is right-associative because its right operand is parsed by calling this level again,
        /// so "2^3^2" is 2^(3^2) = 512. The left operand comes from EvalExp5, so a leading sign
        /// binds tighter than ^, and "-2^2" gives (-2)^2 = 4.
        /// </summary>
        private void EvalExp4(out double result)
        {
            EvalExp5(out result);

            if (_token == "^")
            {
                GetToken();
                double hold;
                EvalExp4(out hold);
                result = Math.Pow(result, hold);
            }
        }

        /// <summary>
        /// Accepts at most one leading sign per operand. "--2" fails with SYNTAX because the second
        /// "-" reaches Atom. "2--2" works as 2-(-2) = 4 because EvalExp2 takes the first "-".
        /// </summary>
        private void EvalExp5(out double result)
        {
            string op = "";

            if ((_tokType == Types.DELIMITER) && ((_token == "+") || (_token == "-")))
            {
                op = _token;
                GetToken();
            }

            EvalExp6(out result);

            if (op == "-")
                result = -result;
        }

        /// <summary>
        /// A parenthesised group restarts at the additive level and must end on ")", which is
        /// consumed here. "(1+2" ends on an empty token and gives UNBALPARENS.
        /// </summary>
        private void EvalExp6(out double result)
        {
            if (_token == "(")
            {
                GetToken();
                EvalExp2(out result);

                if (_token != ")")
                    SyntaxErr(ExprParserErrors.UNBALPARENS);

                GetToken();
            }
            else Atom(out result);
        }

        /// <summary>
        /// Turns the current token into a value and always advances past it, so the caller sees the
        /// token that follows.
        /// </summary>
        private void Atom(out double result)
        {

            switch (_tokType)
            {
                case Types.NUMBER:
                    try
                    {
                        // Numbers are parsed with the invariant culture and NumberStyles.Float.
                        // "1.5" is accepted, while "1,5" or "12abc", each read as a single token,
                        // fail with SYNTAX.
                        if (!Double.TryParse(_token, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result))
                        {
                            result = 0;
                            SyntaxErr(ExprParserErrors.SYNTAX);
                        }
                    }
                    catch (FormatException ex)
                    {
                        Logger.LogException(ex);
                        result = 0;
                        SyntaxErr(ExprParserErrors.SYNTAX);
                    }
                    GetToken();
                    return;
                // call is tried before get_const_value, so a function name never falls through to
                // the constants. After call returns, _token holds the closing ")" and the GetToken
                // below consumes it; for PI it consumes the name itself.
                case Types.NAME:
                    //попробуем найти функцию или константу
                    if (!call(_token, out result) && !get_const_value(_token, out result))
                        SyntaxErr(ExprParserErrors.FUNC_NOT_FOUND);
                    GetToken();
                    return;
                // Any other token here is a syntax error, such as a stray ")" or the empty token
                // after a trailing operator as in "2+".
                default:
                    result = 0;
                    SyntaxErr(ExprParserErrors.SYNTAX);
                    break;
            }
        }

        /// <summary>
        /// Looks the name up case-insensitively and, when found, parses "(" argument ")" itself.
        /// The index in _funcNames selects the switch case, so the array order and the case numbers
        /// must stay in step. Returns false, with no tokens consumed, for an unknown name.
        /// </summary>
        private bool call(string funcName, out double result)
        {
            for (int i = 0; i < _funcNames.Length; i++)
                if (_funcNames[i].Equals(funcName, StringComparison.OrdinalIgnoreCase))
                {
                    //данная функция найдена
                    GetToken();

                    if (_tokType != Types.DELIMITER || _token[0] != '(')
                    {
                        SyntaxErr(ExprParserErrors.BRACE_EXPECTED);
                    }

                    GetToken();

                    if (_token == "")
                    {
                        result = 0;
                        SyntaxErr(ExprParserErrors.NOEXP);
                    }

                    double v;
                    EvalExp1(out v);

                    switch (i)
                    {
                        case 0: //"SQRT"                         
                            result = Math.Sqrt(v);
                            break;
                        // Trigonometric arguments are taken as degrees: SIN(30) computes
                        // Math.Sin(30·π/180) = 0.5.
                        case 1: //"SIN"
                            result = Math.Sin(v * Math.PI / 180);
                            break;
                        case 2: //"COS"
                            result = Math.Cos(v * Math.PI / 180);
                            break;
                        case 3: //"TAN"
                            result = Math.Tan(v * Math.PI / 180);
                            break;
                        // Inverse functions convert their result back to degrees: ASIN(0.5) = 30.
                        case 4: //"ASIN"
                            result = Math.Asin(v) * 180 / Math.PI;
                            break;
                        case 5: //"ACOS"
                            result = Math.Acos(v) * 180 / Math.PI;
                            break;
                        case 6: //"ATAN"
                            result = Math.Atan(v) * 180 / Math.PI;
                            break;
                        // The hyperbolic functions also scale their argument by π/180, so
                        // SINH(180) equals Math.Sinh(π).
                        case 7: //"SINH"
                            result = Math.Sinh(v * Math.PI / 180);
                            break;
                        case 8: //"COSH"
                            result = Math.Cosh(v * Math.PI / 180);
                            break;
                        case 9: //"TANH"
                            result = Math.Tanh(v * Math.PI / 180);
                            break;
                        case 10://"FABS"
                            result = Math.Abs(v);
                            break;
                        case 11://"CEIL"
                            result = Math.Ceiling(v);
                            break;
                        case 12://"FLOOR"
                            result = Math.Floor(v);
                            break;
                        // Math.Round with no mode rounds halves to the even neighbour, so
                        // ROUND(2.5) = 2 and ROUND(3.5) = 4.
                        case 13://"ROUND"
                            result = Math.Round(v);
                            break;
                        case 14://"EXP"
                            result = Math.Exp(v);
                            break;
                        default:
                            result = 0;
                            break;
                    }

                    // The argument must end exactly at ")", which is left in _token for Atom to
                    // consume, so "SIN(30" gives UNBALPARENS.
                    if (_token != ")")
                    {
                        SyntaxErr(ExprParserErrors.UNBALPARENS);
                    }

                    return true;
                }

            result = 0;
            return false;
        }

        /// <summary>
        /// Case-insensitive constant lookup, so "pi" and "PI" both give Math.PI.
        /// </summary>
        private bool get_const_value(string constName, out double result)
        {
            for (int i = 0; i < _constNames.Length; i++)
                if (_constNames[i].Equals(constName, StringComparison.OrdinalIgnoreCase))
                {
                    //константа найдена
                    switch (i)
                    {
                        case 0://"PI"
                            result = Math.PI;
                            break;
                        default:
                            result = 0;
                            break;
                    }
                    return true;
                }

            result = 0;
            return false;
        }

        /// <summary>
        /// Moves the cursor back by the length of the current token so it can be read again. It
        /// does not restore _token or _tokType.
        /// </summary>
        private void PutBack()
        {
            for (int i = 0; i < _token.Length; i++) _exprIdx--;
        }

        private void SyntaxErr(ExprParserErrors error)
        {
            throw new ParserException(error);
        }

        /// <summary>
        /// Reads the next lexeme: either one delimiter character, or a run that starts with a
        /// letter or digit and continues until a delimiter or whitespace. Because the run is not
        /// limited to letters or digits, "SIN2" is one NAME token and "12abc" one NUMBER token. A
        /// lexeme starting with any other character, such as ".5" or "#", throws SYNTAX.
        /// </summary>
        private void GetToken()
        {
            _tokType = Types.NONE;
            _token = "";

            // At the end of input _token stays empty and _tokType stays NONE, which is how every
            // level detects the end of the expression.
            if (_exprIdx == _expr.Length) return; //end-of-expression

            while (_exprIdx < _expr.Length && char.IsWhiteSpace(_expr[_exprIdx]))
                ++_exprIdx;

            if (_exprIdx == _expr.Length)
                return;

            if (IsDelim(_expr[_exprIdx]))
            {
                _token += _expr[_exprIdx];
                _exprIdx++;
                _tokType = Types.DELIMITER;
            }
            else if (char.IsLetter(_expr[_exprIdx]))
            {
                while (!IsDelim(_expr[_exprIdx]) && !char.IsWhiteSpace(_expr[_exprIdx]))
                {
                    _token += _expr[_exprIdx];
                    _exprIdx++;
                    if (_exprIdx >= _expr.Length) break;
                }
                _tokType = Types.NAME;
            }
            else if (char.IsDigit(_expr[_exprIdx]))
            {
                while (!IsDelim(_expr[_exprIdx]) && !char.IsWhiteSpace(_expr[_exprIdx]))
                {
                    _token += _expr[_exprIdx];
                    _exprIdx++;
                    if (_exprIdx >= _expr.Length) break;
                }
                _tokType = Types.NUMBER;
            }
            else
            {
                SyntaxErr(ExprParserErrors.SYNTAX);
            }
        }

        private bool IsDelim(char c)
        {
            // "=" counts as a delimiter for tokenizing, although no level evaluates it.
            if (("+-/*%^=()".IndexOf(c) != -1))
                return true;
            return false;
        }

        /// <summary>
        /// Получить описание ошибки
        /// </summary>
        /// <param name="err">Ошибка</param>
        /// <returns>Описание ошибки</returns>
        public string GetErrorText(ExprParserErrors err)
        {
            // Maps each error code to a Russian message, and returns "OK" for OK or any value not
            // listed.
            switch (err)
            {
                case ExprParserErrors.DIVBYZERO:
                    return "Деление на ноль";
                case ExprParserErrors.NOEXP:
                    return "Пустое выражение";
                case ExprParserErrors.SYNTAX:
                    return "Синтаксическая ошибка";
                case ExprParserErrors.UNBALPARENS:
                    return "Нарушение баланса скобок";
                case ExprParserErrors.FUNC_NOT_FOUND:
                    return "Константа или функция с заданным именем не существует";
                case ExprParserErrors.BRACE_EXPECTED:
                    return "Требуется скобка";
                case ExprParserErrors.NAN_OR_INFINITY:
                    return "Нарушение области определения функций или слишком большое число";
                default:
                    return "OK";
            }
        }

        #endregion

    }
}
