// A condition compares its target against the text saved in the macro XML.
global using ComparisonValue = System.String;
