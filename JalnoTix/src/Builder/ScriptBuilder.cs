using System.Collections.Generic;
using System.Text;

namespace JalnoTix.Builder
{
	public class ScriptBuilder
	{
		private static ScriptBuilder mInstance = null;
		public static ScriptBuilder Instance
		{
			get 
			{
				if (mInstance == null)
					mInstance = new ScriptBuilder();
				return mInstance;
			}
		}

		/// <summary>
		/// The signature line is "(defun name arg1 arg2", and the closing ")" comes after the body.
		/// For example, name f with args a, b gives "(defun f a b".
		/// </summary>
		public string BuildFunction(string aName, List<string> aArguments, List<BuilderBlock> aBlocks)
		{
			// Only a starting capacity guess; StringBuilder grows as needed.
			StringBuilder newScript = new StringBuilder(aBlocks.Count * 5);

			//Build function signature
			if (aArguments != null)
			{
				newScript.Append("(defun " + aName);
				for (int i = 0; i < aArguments.Count; i++)
					newScript.Append(" " + aArguments[i]);
				newScript.AppendLine();
			}
			else
			{
				newScript.AppendLine("(defun " + aName);
			}


			BuildScript(aBlocks, newScript);

			newScript.Append(")");
			return newScript.ToString();
		}

		public string BuildScript(List<BuilderBlock> aBlocks)
		{
			StringBuilder newScript = new StringBuilder(aBlocks.Count * 5);
		
			BuildScript(aBlocks, newScript);

			return newScript.ToString();
		}

		/// <summary>
		/// Indentation is one tab per open level. A Close block is dedented before it is printed so
		/// it lines up with its opener. A SelfContained block that follows a NeedsItem closes that item with
		/// its own ")" line.
		/// </summary>
		private void BuildScript(List<BuilderBlock> aBlocks, StringBuilder aBuilder)
		{
			int currIndents = 0;
			string currIndentsStr = "";

			for (int i = 0; i < aBlocks.Count; i++)
			{
				//Negate indents
				if (aBlocks[i].ParenType == ParenType.Close)
				{
					currIndents--;
					// A Close with no open level would throw here, so the blocks must be balanced.
					currIndentsStr = currIndentsStr.Remove(0, 1);
				}

				//Append Block text
				aBuilder.AppendLine(currIndentsStr + aBlocks[i].ToString());

				//Build indents, but only if parentype is open or needs an item
				if (aBlocks[i].ParenType == ParenType.Open || aBlocks[i].ParenType == ParenType.NeedsItem)
				{
					currIndents++;
					currIndentsStr += "\t";
				}

				else if (aBlocks[i].ParenType == ParenType.SelfContained && i >= 1 && aBlocks[i - 1].ParenType == ParenType.NeedsItem)
				{
					currIndents--;
					currIndentsStr = currIndentsStr.Remove(0, 1);
					aBuilder.AppendLine(currIndentsStr + ")");
				}
			}
		}
	}
}
