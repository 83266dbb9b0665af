/*
 * Compiles a short action script into a list of command objects and later runs that list against a
 * Conversation. The constructor stores the text and calls ParseLines, which pulls tokens one at a
 * time through the nextToken property. That property skips whitespace and // comments, then
 * classifies a single token with reNonSpace; assigning to nextToken pushes a token back, which
 * gives the parser one token of lookahead. Each statement keyword sends control to its Parse
 * method, which reads the operands and then calls ParseOptIf to wrap the command in Cmd_IF or
 * Cmd_ONCE for any trailing conditions. Run executes the list in order and stops at the first
 * command that returns false.
 */
namespace Dialogue
{
using System;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// ActionParser implements IScriptCommand itself, so its Run treats the whole parsed list as one
/// command that reports whether execution may go on.
/// </summary>
public class ActionParser : IScriptCommand
{
    protected string scriptText;
    /// <summary>
    /// Parsed commands in script order; an entry is null where a statement failed to parse.
    /// </summary>
    protected ArrayList operands;
    /// <summary>
    /// Used only to build the default key of an unnamed ONCE clause.
    /// </summary>
    protected string actionID;
    /// <summary>
    /// Character offset of the next unread character in scriptText; it only moves forward, even
    /// when a token is pushed back.
    /// </summary>
    private int location;
    /// <summary>
    /// Pushback stack: tokens assigned to nextToken come out again, last in first out, before any
    /// more text is scanned.
    /// </summary>
    private Stack discardedTokens;
    
    /// <summary>
    /// Parsing is done eagerly, so the command list is complete once the object exists and syntax
    /// errors are logged at construction time.
    /// </summary>
    public ActionParser( string textToParse, string actionID)
    {
        scriptText = textToParse;
        this.actionID = actionID;
        location = 0;
        discardedTokens = new Stack();

        // Construire l'expression 
        ParseLines();

        // Produire le texte correspondant.
        StringBuilder sb = new StringBuilder();
        foreach (IScriptCommand v in this.operands)
            sb.Append(v);
    }

    /// <summary>
    /// Leaves scriptText and operands unset, so a derived class has to set scriptText and call
    /// ParseLines before nextToken or Run can be used.
    /// </summary>
    protected ActionParser()
    {
        location = 0;
        discardedTokens = new Stack();
    }

    // -*- Tokenizer -*-

    // Tokens

    protected struct Token
    {
        public TokId id;
        /// <summary>
        /// -1 marks a token built from a string; ToString prints the number only when it is above
        /// -1.
        /// </summary>
        public float floatval;
        /// <summary>
        /// Holds the keyword text, identifier, card name without its #, comma, or an error message;
        /// it is empty for Num and Pct tokens.
        /// </summary>
        public string stringval;

        public Token(TokId tok, string s)
        {
            this.id = tok;
            this.floatval = -1;
            this.stringval = s;
        }

        public Token(TokId tok, float num)
        {
            this.id = tok;
            this.floatval = num;
            this.stringval = string.Empty;
        }

        public override string ToString()
        {
            return id.ToString() 
                 + (stringval != string.Empty ? " \"" + stringval + "\"" : string.Empty) 
                 + (floatval > -1 ? " " + floatval.ToString() : string.Empty);
        }
    }

    /// <summary>
    /// Besides the spellings shown next to each entry, AND also yields If, and SUB, MUL and DIV
    /// yield Math.
    /// </summary>
    protected enum TokId
    {
        GoTo,   // "GOTO"
        End,    // "END"
        Set,    // "SET"
        Clear,  // "CLEAR"
        Math,   // "ADD"
        If,     // "IF"
        Not,    // "NOT"
        Seen,   // "SEEN"
        Cmp,    // "GT", "LT", "GE", "LE", "EQ", "NE"
        /// <summary>
        /// floatval holds the whole number before the % sign, e.g. 25 for "25 %".
        /// </summary>
        Pct,    // 25% (etc)
        Id,     // name
        /// <summary>
        /// stringval is the word after #, which may be all digits, e.g. "#12" gives "12".
        /// </summary>
        Card,   // #cardNumber
        Num,    // 1234
        Once,   // "ONCE"
        Animate,    // "ANIMATE"
        Emotion,    // "EMOTION"
		Signal,	// "SIGNAL"
        Comma,  // ","
        Error,
        Eof
    }


    // Regular expressions used to tokenize the program text

    static private Regex reSpace = new Regex(@"\G(\s+|//.*)+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);
    /// <summary>
    /// Alternatives are tried left to right at the current offset, so "25%" becomes a percentage
    /// before the number rule can take the 25, and a name must start with a letter or underscore.
    /// IgnoreCase lets names match in any case, but the keyword switch below is case sensitive, so
    /// "goto" comes out as an ordinary Id. A run of commas such as ", ," is a single Comma token,
    /// and any other text up to the next whitespace becomes an Error token.
    /// </summary>
    static private Regex reNonSpace = new Regex(@"\G((?<name>[A-Z_]\w*\b)|(?<pct>\d+)\s*%|#\s*(?<card>\w+\b)|(?<number>[\-\+]?\d+(\.\d+)?)|(?<number2>[\-\+]?\.\d+)|(?<comma>,)(?:\s*,)*|(?<error>\S+))", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);

    // Execution
    public bool Run(Conversation state) 
    {
        // Commands share one Conversation in script order, so a value written by an earlier SET or
        // ADD is visible to a later condition.
        foreach( IScriptCommand v in this.operands)
        {
            // Null entries come from statements that failed to parse; they are skipped so the rest
            // still runs.
            if( v == null )
            {
                // do nothing
            } else if( !v.Run(state) )
            {
                // A false result, as END and GOTO give, ends the script here and is passed up to
                // the caller.
                return false;
            }
        }

        return true;
    }

    // Original script text

    public string originalText
    {
        get
        {
            return scriptText;
        }
    }

    // Get next token.
    protected Token nextToken
    {
        get
        {
            // A pushed-back token is returned before any scanning, so peeking never rereads text.
            if (discardedTokens.Count > 0)
                return (Token)discardedTokens.Pop();

            // Skip space.
            Match m = reSpace.Match(scriptText, location);
            // Both patterns are anchored with \G, so they only match starting exactly at location.
            if (m.Success)
                location += m.Length;

            // Eof.
            if (location >= scriptText.Length)
                return new Token(TokId.Eof, string.Empty);

            // Try all tokens
            m = reNonSpace.Match(scriptText, location);
            if (m.Success)
            {
                location += m.Length;

                if (m.Groups["name"].Success)
                {
                    string nt = m.Groups["name"].Value;
                    // AND maps to the same token as IF, so "IF a AND b" is read as two successive
                    // IF clauses.
                    switch (nt)
                    {
                        case "GOTO":    return new Token(TokId.GoTo, nt);
                        case "END":     return new Token(TokId.End, nt);
                        case "NOT":     return new Token(TokId.Not, nt);
                        case "AND":     goto case "IF";
                        case "IF":      return new Token(TokId.If, nt);
                        case "SEEN":    return new Token(TokId.Seen, nt);
                        case "ONCE":    return new Token(TokId.Once, nt);
                        case "ANIMATE": return new Token(TokId.Animate, nt);
                        case "EMOTION": return new Token(TokId.Emotion, nt);
						case "SIGNAL":  return new Token(TokId.Signal, nt);
                        case "NE":      goto case "EQ";
                        case "LT":      goto case "EQ";
                        case "GT":      goto case "EQ";
                        case "LE":      goto case "EQ";
                        case "GE":      goto case "EQ";
                        case "EQ":      return new Token(TokId.Cmp, nt);
                        case "SET":     return new Token(TokId.Set, nt);
                        case "CLEAR":   return new Token(TokId.Clear, nt);
                        case "SUB":     goto case "ADD";
                        case "MUL":     goto case "ADD";
                        case "DIV":     goto case "ADD";
                        case "ADD":     return new Token(TokId.Math, nt);
                        default:        return new Token(TokId.Id, nt);
                    }
                }
                else if (m.Groups["pct"].Success)
                {
                    return new Token(TokId.Pct, float.Parse(m.Groups["pct"].Value));
                }
                else if (m.Groups["card"].Success)
                {
                    return new Token(TokId.Card, m.Groups["card"].Value);
                }
                else if (m.Groups["number"].Success)
                {
                    // Invariant culture makes "1.5" parse the same whatever the machine's locale
                    // is.
                    return new Token(TokId.Num, float.Parse(m.Groups["number"].Value, CultureInfo.InvariantCulture.NumberFormat));
                }
                else if (m.Groups["number2"].Success)
                {
                    return new Token(TokId.Num, float.Parse(m.Groups["number2"].Value, CultureInfo.InvariantCulture.NumberFormat));
                }
                else if (m.Groups["comma"].Success)
                {
                    return new Token(TokId.Comma, m.Groups["comma"].Value);
                }
                else
                {
                    return new Token(TokId.Error, string.Format("Unrecognised character sequence: \"{0}\"", m.Groups["error"].Value));
                }
            }

            return new Token(TokId.Error, string.Format("Unrecognised character sequence: \"{0}\"", scriptText.Substring(location)));
        }

        set
        {
            discardedTokens.Push(value);
        }
    }

    // Parser

    protected void ParseLines()
    {
        // The list is rebuilt on each call, replacing any earlier result.
        operands = new ArrayList();

        // One statement per pass; statements need no separator because each Parse method consumes
        // only its own tokens, e.g. "SET a, 1 GOTO #4" yields two commands.
        for (;;)
        {
            Token t = nextToken;

            switch (t.id)
            {
                case TokId.GoTo:
                    operands.Add(this.ParseGoTo(t));
                    break;

                case TokId.End:
                    operands.Add(this.ParseEnd(t));
                    break;

                case TokId.Set:
                    operands.Add(this.ParseSet(t));
                    break;

                case TokId.Animate:
                    operands.Add(this.ParseAnimate(t));
                    break;

                case TokId.Emotion:
                    operands.Add(this.ParseEmotion(t));
                    break;

				case TokId.Signal:
					operands.Add(this.ParseSignal(t));
					break;

                case TokId.Clear:
                    operands.Add(this.ParseClear(t));
                    break;

                case TokId.Math:
                    operands.Add(this.ParseMath(t));
                    break;

                case TokId.Eof:
                    return;

                // A tokenizer error or an unexpected leading token stops parsing; commands already
                // in the list stay and can still run.
                case TokId.Error:
                    Debug.LogError( "Tokenizer error: " + t.stringval);
                    return;

                default:
                    Debug.LogError( "Unexpected token: " + t);
                    return;
            }

        }   // for(;;)
    }

    /// <summary>
    /// Reads one condition after IF, AND or NOT; command is the statement being guarded, passed
    /// along so a bare SEEN can take its target from it.
    /// </summary>
    protected IScriptCommand ParsePExpression(IScriptCommand command, Token initialToken)
    {
        Token t = nextToken;

        switch (t.id)
        {
            case TokId.Id:
                return ParsePFlag(command, t);

            case TokId.Cmp:
                return ParsePCmp(command, t);

            case TokId.Not:
                return ParsePNot(command, t);

            case TokId.Pct:
                return ParsePPct(command, t);

            case TokId.Seen:
                return ParsePSeen(command, t);

            case TokId.Error:
                Debug.LogError( "Tokenizer error: " + t.stringval);
                return null;

            default:
                Debug.LogError( "Unexpected token: " + t + " Syntax: IF expression");
                return null;
        }
    }

    protected IScriptCommand ParsePFlag(IScriptCommand command, Token initialToken)
    {
        // A bare variable name as a condition becomes a not-equal test against 0, e.g. "IF met"
        // gives P_CMP("met", 0, "NE").
        return new P_CMP(initialToken.stringval, 0f, "NE"); 
    }

    /// <summary>
    /// For example "IF GT score, 10" gives P_CMP("score", 10, "GT"); a #card value builds a string
    /// comparison and a second name builds P_CMP_var.
    /// </summary>
    protected IScriptCommand ParsePCmp(IScriptCommand command, Token initialToken)
    {
        string cmpOp = initialToken.stringval;

        Token t = nextToken;
        if (t.id != TokId.Id)
        {
            Debug.LogError( "Unexpected token: " + t + " Syntax: " + cmpOp + " var_name, value");
            return null;
        }

        Token t2 = nextToken;
        // A missing comma only warns and the token already read is used as the value, so "GT score
        // 10" parses like "GT score, 10".
        if (t2.id != TokId.Comma)
        {
            Debug.LogWarning( "Comma missing. Syntax: " + cmpOp + " var_name, value");
        }
        else
        {
            t2 = nextToken;
        }


        switch (t2.id)
        {
            case TokId.Num:
                return new P_CMP(t.stringval, t2.floatval, cmpOp);

            case TokId.Card:
                return new P_CMP(t.stringval, t2.stringval, cmpOp);

            case TokId.Id:
                return new P_CMP_var(t.stringval, t2.stringval, cmpOp);

            case TokId.Error:
                Debug.LogError( "Tokenizer error: " + t2.stringval);
                return null;

            default:
                Debug.LogError( "Unexpected token: " + t2 + " Syntax: " + cmpOp + " var_name, value");
                return null;
        }
    }

    protected IScriptCommand ParsePNot(IScriptCommand command, Token initialToken)
    {
        // NOT negates exactly one following condition, which may itself start with NOT, as in "IF
        // NOT NOT x".
        IScriptCommand expr = this.ParsePExpression(command, initialToken);
        return new P_NOT(expr);
    }

    protected IScriptCommand ParsePPct(IScriptCommand command, Token initialToken)
    {
        string varName = null;
        Token t = nextToken;
        // Accepts "IF 25%" as well as "IF 25% roll"; when no name follows, the token is pushed
        // back for the caller.
        if (t.id == TokId.Id)
            varName = t.stringval;
        else
            nextToken = t;

        return new P_PCT(initialToken.floatval, varName);
    }

    protected IScriptCommand ParsePSeen(IScriptCommand command, Token initialToken)
    {
        Token t = nextToken;

        switch (t.id)
        {
            case TokId.Num:
                // "SEEN 7" is treated as "SEEN #7".
                Debug.LogWarning( string.Format("Missing # in SEEN command. Assuming SEEN #{0} instead of SEEN {0}", t.floatval));
                return new P_SEEN(t.floatval.ToString());

            case TokId.Card:
                return new P_SEEN(t.stringval);

            case TokId.Id:
                return new P_SEEN_var(t.stringval);

            case TokId.Error:
                Debug.LogError( "Tokenizer error: " + t.stringval);
                return null;

            default:
                // With no operand, SEEN refers to the guarded statement's target: "GOTO #12 IF
                // SEEN" tests card "12" and "GOTO dest IF SEEN" tests variable dest. This works
                // only for the first condition, because later ones receive the Cmd_IF wrapper and
                // fall back to "CURRENT".
                nextToken = t;

                if (command != null && command is Cmd_GOTO)
                    return new P_SEEN((command as Cmd_GOTO).target); // On deduit la valeur de la cible.
                else if (command != null && command is Cmd_GOTO_var )
                    return new P_SEEN_var((command as Cmd_GOTO_var).varName); // On deduit la valeur de la cible.
                else
                    return new P_SEEN_var("CURRENT"); // Pathological cases
        }
    }

    /// <summary>
    /// Consumes trailing IF/AND and ONCE clauses, wrapping each one around the result so far, and
    /// stops at the first other token, which is pushed back. For example "GOTO #3 IF a AND b"
    /// becomes Cmd_IF(Cmd_IF(GOTO #3, a), b).
    /// </summary>
    protected IScriptCommand ParseOptIf(IScriptCommand command)
    {
        Token t = nextToken;
        if (t.id == TokId.If)
        {
            IScriptCommand condExpr = this.ParsePExpression(command, t);
            return ParseOptIf(new Cmd_IF(command, condExpr));
        }
        else if (t.id == TokId.Once)
        {

            t = nextToken;
            string id;
            if (t.id == TokId.Id)
            {
                id = t.stringval;
            }
            else
            {
                nextToken = t;
                // An unnamed ONCE gets a key made of actionID and the current character offset,
                // such as "%ONCE%intro.27", so each ONCE in a script gets its own key, and that
                // key stays the same as long as the script text does.
                id = string.Format("%ONCE%{0}.{1}", this.actionID, location);
            }
            return ParseOptIf(new Cmd_ONCE(command, id));
        }
        else
        {
            // Pas de if
            nextToken = t;
            return command;
        }

    }


    /// <summary>
    /// GOTO takes a #card, a variable holding the target, or a bare number that is treated as a
    /// card after a warning.
    /// </summary>
    protected IScriptCommand ParseGoTo(Token initialToken)
    {
        Token t = nextToken;

        switch (t.id)
        {
            case TokId.Card:
                return this.ParseOptIf(new Cmd_GOTO(t.stringval));

            case TokId.Id:
                return this.ParseOptIf(new Cmd_GOTO_var(t.stringval));

            case TokId.Num:
                Debug.LogWarning(string.Format("Missing # in GOTO command. Assuming GOTO #{0} instead of GOTO {0}", t.floatval));
                return this.ParseOptIf(new Cmd_GOTO(t.floatval.ToString()));

            case TokId.Error:
                Debug.LogError( "Tokenizer error: " + t.stringval);
                return null;

            default:
                Debug.LogError( "Unexpected token: " + t + " Syntax: GOTO #card or GOTO var_name");
                return null;
        }
    }

    /// <summary>
    /// ANIMATE takes a #name constant or a variable holding the name; either form may carry IF or
    /// ONCE clauses.
    /// </summary>
    protected IScriptCommand ParseAnimate(Token initialToken)
    {
        Token t = nextToken;

        switch (t.id)
        {
            case TokId.Card:
                return this.ParseOptIf(new Cmd_ANIMATE(t.stringval));

            case TokId.Id:
                return this.ParseOptIf(new Cmd_ANIMATE_var(t.stringval));

            case TokId.Error:
                Debug.LogError( "Tokenizer error: " + t.stringval);
                return null;

            default:
                Debug.LogError( "Unexpected token: " + t + " Syntax: ANIMATE #name or ANIMATE var_name");
                return null;
        }
    }

    protected IScriptCommand ParseEmotion(Token initialToken)
    {
        Token t = nextToken;

        switch (t.id)
        {
            case TokId.Card:
                return this.ParseOptIf(new Cmd_EMOTION(t.stringval));

            case TokId.Id:
                return this.ParseOptIf(new Cmd_EMOTION_var(t.stringval));

            case TokId.Error:
                Debug.LogError( "Tokenizer error: " + t.stringval);
                return null;

            default:
                Debug.LogError( "Unexpected token: " + t + " Syntax: EMOTION #name or EMOTION var_name");
                return null;
        }
    }

	/// <summary>
	/// SIGNAL follows the same constant-or-variable form as ANIMATE and EMOTION.
	/// </summary>
	protected IScriptCommand ParseSignal(Token initialToken)
	{
		Token t = nextToken;
		
		switch (t.id)
		{
		case TokId.Card:
			return this.ParseOptIf(new Cmd_SIGNAL(t.stringval));
			
		case TokId.Id:
			return this.ParseOptIf(new Cmd_SIGNAL_var(t.stringval));
			
		case TokId.Error:
			Debug.LogError( "Tokenizer error: " + t.stringval);
			return null;
			
		default:
			Debug.LogError( "Unexpected token: " + t + " Syntax: ANIMATE #name or ANIMATE var_name");
			return null;
		}
	}
	
    protected IScriptCommand ParseEnd(Token initialToken)
    {
        // END has no operand but can still be guarded, as in "END IF done".
        return this.ParseOptIf(new Cmd_END());
    }

    /// <summary>
    /// Reads "OP var_name, value"; as with comparisons, a missing comma only warns.
    /// </summary>
    protected IScriptCommand ParseMath(Token initialToken)
    {
        Token t1 = nextToken;
        if (t1.id != TokId.Id)
        {
            Debug.LogError( "Unexpected token: " + t1 + " Syntax: ADD var_name, value");
            return null;
        }

        Token t2 = nextToken;
        if (t2.id != TokId.Comma)
        {
            Debug.LogWarning( "Comma missing. Syntax: ADD var_name, value");
        }
        else
        {
            t2 = nextToken;
        }


        switch (t2.id)
        {
            case TokId.Id:
                // A variable operand keeps the operation name, so Cmd_ADD_var chooses the
                // arithmetic when it runs.
                return this.ParseOptIf(new Cmd_ADD_var(t1.stringval, t2.stringval, initialToken.stringval));

            case TokId.Error:
                Debug.LogError( "Tokenizer error: " + t2.stringval);
                return null;

            // A constant operand is folded into a multiply-add pair so that one command type
            // covers all four operations.
            case TokId.Num:
                switch (initialToken.stringval)
                {
                    case "ADD":
                        return this.ParseOptIf(new Cmd_ADD(t1.stringval, 1, t2.floatval));

                    case "SUB":
                        // "SUB x, 3" becomes multiplier 1 and addend -3.
                        return this.ParseOptIf(new Cmd_ADD(t1.stringval, 1, -t2.floatval));

                    case "MUL":
                        return this.ParseOptIf(new Cmd_ADD(t1.stringval, t2.floatval, 0));

                    case "DIV":
                        // "DIV x, 4" becomes multiplier 0.25 and addend 0.
                        return this.ParseOptIf(new Cmd_ADD(t1.stringval, 1f / t2.floatval, 0));

                    default:
                        Debug.LogError( "Internal error");
                        return null;
                }

            default:
                Debug.LogError( "Unexpected token: " + t2 + " Syntax: " + initialToken.stringval + " var_name, value");
                return null;
        }
    }

    protected IScriptCommand ParseClear(Token initialToken)
    {
        Token t = nextToken;
        switch (t.id)
        {
            case TokId.Id:
                // CLEAR x is stored as SET x to 0.
                return this.ParseOptIf(new Cmd_SET(t.stringval, 0.0f));

            case TokId.Error:
                Debug.LogError( "Tokenizer error: " + t.stringval);
                return null;

            default:
                Debug.LogError( "Unexpected token: " + t + " Syntax: CLEAR var_name");
                return null;
        }
    }

    protected IScriptCommand ParseSet(Token initialToken)
    {
        Token t = nextToken;
        string varName = string.Empty;
        switch (t.id)
        {
            case TokId.Id:
                varName = t.stringval;
                break;
            case TokId.Error:
                Debug.LogError( "Tokenizer error: " + t.stringval);
                return null;
            default:
                Debug.LogError( "Unexpected token: " + t + " Syntax: CLEAR var_name");
                return null;
        }

        t = nextToken;
        if (t.id != TokId.Comma)
        {
            // Assume 1
            nextToken = t;
            // "SET x" with no comma stores 1.0; the peeked token is pushed back so ParseOptIf can
            // read it.
            return this.ParseOptIf(new Cmd_SET(varName, 1.0f));
        }

        t = nextToken;
        switch (t.id)
        {
            case TokId.Id:
                return this.ParseOptIf(new Cmd_SET_var(varName, t.stringval));

            case TokId.Num:
                return this.ParseOptIf(new Cmd_SET(varName, t.floatval));

            case TokId.Card:
                // A #card value is stored as a string, which a GOTO on that variable can use as
                // its target.
                return this.ParseOptIf(new Cmd_SET(varName, t.stringval));

            case TokId.Error:
                Debug.LogError( "Tokenizer error: " + t.stringval);
                return null;

            default:
                Debug.LogError( "Unexpected token: " + t + " Syntax: CLEAR var_name");
                return null;
        }
    }
}
}
