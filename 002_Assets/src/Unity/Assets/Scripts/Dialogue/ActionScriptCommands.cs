/*
 * Command objects built by the action parser. Each Run acts on a Conversation and returns whether
 * the script should go on: true lets ActionParser.Run continue, false ends it. END and GOTO set
 * state.next and return false; ADD, SET and their variable forms write variables and continue;
 * ANIMATE and EMOTION only inspect their variable form. ToString prints each command as a
 * script-like line for logging.
 */
using UnityEngine;

namespace Dialogue
{
public class Cmd_END : IScriptCommand
{
    public Cmd_END()
    {
    }

    public bool Run(Conversation state)
    {
        state.next = string.Empty;
        return false;
    }

    public override string ToString()
    {
        return string.Format("END\n");
    }
}

public class Cmd_GOTO : IScriptCommand
{
    public string target;

    public Cmd_GOTO(string t)
    {
        target = t;
    }

    public bool Run(Conversation state)
    {
        state.next = target;
        return false;
    }

    public override string ToString()
    {
        return string.Format("GOTO #{0} // direct GOTO\n", target);
    }
}

public class Cmd_GOTO_var : IScriptCommand
{
    public string varName;

    public Cmd_GOTO_var(string t)
    {
        varName = t;
    }

    public bool Run(Conversation state)
    {
        // A non-empty string value is used as the target; a float such as 12 becomes "12", so "SET
        // n, 12" and "SET n, #12" lead to the same GOTO target.
        if (!string.IsNullOrEmpty(state.GetVariable<string>(varName)))
        {
            state.next = state.GetVariable<string>(varName);
            return false;
        } 
        else if (state.GetVariable(varName) is float )
        {
            state.next = state.GetVariable<float>(varName).ToString();
            return false;
        }
        else
        {
            // With neither kind of value it warns and returns true, so the script continues past
            // this GOTO.
            Debug.LogWarning(string.Format("\"{0}\" does not contain a card name.", varName));
            return true;
        }
    }

    public override string ToString()
    {
        return string.Format("GOTO {0} // indirect GOTO\n", varName);
    }
}

public class Cmd_ADD : IScriptCommand
{
    private string varName;
    private float addValue;
    private float mulValue;

    public Cmd_ADD(string n, float mul, float add)
    {
        varName = n;
        addValue = add;
        mulValue = mul;
    }

    /// <summary>
    /// Computes x * mul + add; with x = 2, "MUL x, 3" gives 2*3+0 = 6 and "SUB x, 3" gives 2*1-3 =
    /// -1.
    /// </summary>
    public bool Run(Conversation state)
    {
        state.AssignVariable(varName,
             state.GetVariable<float>(varName) * mulValue + addValue);
        return true;
    }

    public override string ToString()
    {
        return string.Format("MULADD {0}, {1}, {2} // constant\n", varName, mulValue.ToString(), addValue.ToString());
    }
}

public class Cmd_ADD_var : IScriptCommand
{
    private string varName;
    private string varName2;
    private string operation;

    public Cmd_ADD_var(string n, string v, string op)
    {
        varName = n;
        varName2 = v;
        operation = op;
    }

    public bool Run(Conversation state)
    {
        switch (operation)
        {
            case "MUL":
                state.AssignVariable(varName, state.GetVariable<float>(varName) * state.GetVariable<float>(varName2));
                break;
            case "DIV":
                // A zero divisor sets the target to 0 instead of dividing.
                if (state.GetVariable<float>(varName2) != 0)
                {
                    state.AssignVariable(varName, state.GetVariable<float>(varName) / state.GetVariable<float>(varName2));
                }
                else
                {
                    state.AssignVariable(varName, 0f);
                }
                break;
            case "SUB":
                state.AssignVariable(varName, state.GetVariable<float>(varName) - state.GetVariable<float>(varName2));
                break;
            // Any other operation name, which from the parser means ADD, adds the two values.
            default:
                state.AssignVariable(varName, state.GetVariable<float>(varName) + state.GetVariable<float>(varName2));
                break;
        }

        return true;
    }

    public override string ToString()
    {
        return string.Format("{0} {1}, {2} // {0} variable\n", operation, varName, varName2);
    }
}

public class Cmd_SET : IScriptCommand
{
    private string varName;
    private object value;

    /// <summary>
    /// v is a float or a string card name, stored unchanged.
    /// </summary>
    public Cmd_SET(string n, object v)
    {
        varName = n;
        value = v;
    }

    public bool Run(Conversation state)
    {
        state.AssignVariable(varName, value);
        return true;
    }

    public override string ToString()
    {
        // String values are printed with a leading # to match the "SET x, #card" form they come
        // from.
        return string.Format("SET {0}, {1} // SET constant\n", varName, (value is string ? "#" + value.ToString() : value));
    }
}

public class Cmd_SET_var : IScriptCommand
{
    private string varName;
    private string varName2;

    public Cmd_SET_var(string n, string v)
    {
        varName = n;
        varName2 = v;
    }

    public bool Run(Conversation state)
    {
        // Copies the raw value, whether it is a string or a float.
        state.AssignVariable(varName, state.GetVariable(varName2));
        return true;
    }

    public override string ToString()
    {
        return string.Format("SET {0}, {1} // SET variable\n", varName, varName2);
    }
}
	
public class Cmd_ANIMATE : IScriptCommand
{
    private string animation;

    public Cmd_ANIMATE(string a)
    {
        animation = a;
    }

    public bool Run(Conversation state)
    {
        // The constant form has no effect when it runs and never stops the script.
        return true;
    }

    public override string ToString()
    {
        return string.Format("ANIMATE #{0} // ANIMATE constant\n", animation);
    }
}

public class Cmd_ANIMATE_var : IScriptCommand
{
    private string varName;

    public Cmd_ANIMATE_var(string v)
    {
        varName = v;
    }

    public bool Run(Conversation state)
    {
        string animationToPlay = state.GetVariable<string>(varName);
        // Only an empty string triggers the warning; the script continues either way.
        if (animationToPlay == string.Empty)
        {
            Debug.LogWarning(string.Format("No animation name stored in variable '{0}'. Did you mean ANIMATE #{0} instead?", varName));
        }

        return true;
    }

    public override string ToString()
    {
        return string.Format("ANIMATE {0} // ANIMATE variable\n", varName);
    }
}

public class Cmd_EMOTION : IScriptCommand
{
    private string emotion;

    public Cmd_EMOTION(string a)
    {
        emotion = a;
    }

    public bool Run(Conversation state)
    {
        // The constant form has no effect when it runs and never stops the script.
        return true;
    }

    public override string ToString()
    {
        return string.Format("EMOTION #{0} // EMOTION constant\n" +
                             " (Note: This message has been copied from the ANIMATION cmd and may not make any sence)", emotion);
    }
}

public class Cmd_EMOTION_var : IScriptCommand
{
    private string varName;

    public Cmd_EMOTION_var(string v)
    {
        varName = v;
    }

    public bool Run(Conversation state)
    {
        string emotionToPlay = state.GetVariable<string>(varName);
        // Only an empty string triggers the warning; the script continues either way.
        if (emotionToPlay == string.Empty)
        {
            Debug.LogWarning(string.Format("No emotion name stored in variable '{0}'. Did you mean EMOTION ${0} instead?", varName));
        }

        return true;
    }

    public override string ToString()
    {
        return string.Format("EMOTION {0} // EMOTION variable\n", varName);
    }
}
}
