using System.Collections.Generic;

namespace O3DWB
{
    public static class UniqueEntityNameGenerator
    {
        /// <summary>
        ///  A basic helper function that ensures strings are unique. Useful for initializing entity names
        ///  when the user eventually gets the power to edit them as well.
        /// </summary>
        /// <param name="desiredEntityName"> The desired name before checking if it is unique. </param>
        /// <param name="existingEntityNames"> Existing names within the structure. </param>
        /// <returns> A unique name. </returns>
        public static string GenerateUniqueName(string desiredEntityName, List<string> existingEntityNames)
        {
            // The desired name is returned unchanged if it is not already taken.
            var actualEntityName = desiredEntityName;

            int nameAppendNumber = 0;
            while (existingEntityNames.Contains(actualEntityName))
            {
                // The suffix starts at 0, so "Wall" becomes "Wall0", then "Wall1", and so on. Each
                // check scans the whole list, so n clashes cost about n² comparisons.
                actualEntityName = desiredEntityName + nameAppendNumber;
                nameAppendNumber++;
            }

            return actualEntityName;
        }
    }
}
