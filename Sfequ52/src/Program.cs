/*
 * Converts a symbol file from one format to another through plug-ins chosen by file extension.
 * Main picks an importer plug-in by the source extension and reads the file into a shared
 * SymbolDataBase. It then reads the remaining arguments and can write the tag list from that
 * database. An exporter plug-in chosen by the target extension writes the database with an
 * optional filter. Error messages from both plug-ins go either to the console or to an error file.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;

using ElveRo.PG5.SymUtils;
using ElveRo.PG5.SymbolDB;
using ElveRo.PG5.DBInterface;



namespace ElveRo.PG5.Sfequ52
{
    class Program
	{
        static ElveRo.PG5.PlugService.PluginService m_ps = new ElveRo.PG5.PlugService.PluginService();

		/// <summary>
		/// Returns 2 for usage, a missing file or plug-in, or a failed open. It returns 1 when the
		/// exporter reported errors, 0 on success and -1 when an exception is caught.
		/// </summary>
		static int Main(string[] args)
		{
			int r_code = 0;

			// With no arguments only the usage text is printed.
			if(args.Length==0)
			{
				Console.WriteLine("LANVEREX symbol file converter");
				Console.WriteLine("Usage: sfequ52 filename");
				Console.WriteLine("sfequ52 sourcefile [target file with extension xls,sy5...] [/errf=[def]] [/f=tagfilter1,tagfilter2] [/l=]");
				Console.WriteLine("/errf= error file");
				Console.WriteLine("/f= filter example = /f=\"Type=R OR Tag=tag1,tag2 OR FullName LIKE 's*' \"");
				Console.WriteLine("/l= taglist file");
				Console.WriteLine("/ni= no include directives");
				Console.WriteLine("/ng= no $group $endgroup");

				return 2;
			}

			// The first argument is always the source file, and it must exist before any plug-in
			// is loaded.
			string fn1 = args[0];
            if (!File.Exists(fn1))
            {
                Console.WriteLine(string.Format("File not found: {0}", fn1));
                return 2;
            }

			try
			{
                System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
                stopwatch.Start();

                string executingassemblyname = System.Reflection.Assembly.GetExecutingAssembly().Location;

                // The plug-in list is found through the running executable's location, and
                // Path.GetExtension passes the extension with its dot, e.g. ".xls".
                ArrayList pluginlist=SymbolPluginHelpers.LoadPluginList(executingassemblyname);
                ISymbolDBHandler importer = SymbolPluginHelpers.GetImporterFromFile(pluginlist, Path.GetExtension(fn1));

                if (importer == null)
                {
                    Console.WriteLine("No importer plugin found");
                    return 2;
                }

                // The database is initialised before the importer fills it, and the same instance
                // is later given to SymbolHelpers and the exporter.
                SymbolDataBase symbassembly = new SymbolDataBase();
				symbassembly.Init(true);
                if (!importer.OpenFile(fn1, symbassembly))
                {
                    Console.WriteLine(string.Format("Can't open file: {0}", fn1));
                    // The importer's errors tell why, with the line where the reader stopped.
                    StErrorMessage st = new StErrorMessage();
                    for (int i = 0; i < importer.GetErrorCount(); i++)
                    {
                        importer.GetErrorMessage(i, ref st);
                        Console.WriteLine(string.Format("{0}: {1} : {2}", st.type.ToString(), st.Module, st.Description));
                    }
                    return 2;
                }


				// These defaults are kept if no target is given, so "sfequ52 a.xls" writes "a.sy5"
				// beside the source.
				string ext = ".sy5";
				string errorname = null;
				string fn2   = null;
				string filter =null;
                string taglistname = null;
				bool  noinclude = false;
                bool nogroup = false;

				// Arguments are read only after the source opened. Later arguments override
				// earlier ones, so the last target or extension wins.
				for(int i=1;i<args.Length;i++)
				{
					if(args[i].IndexOf('/')==0)
					{
						// Options match by prefix, and the value is everything after the first
						// '=', so "/f=Type=R" gives the filter "Type=R".
						if(args[i].IndexOf("/errf=")==0)
							errorname= args[i].Remove(0,args[i].IndexOf('=')+1);
						else

						if(args[i].IndexOf("/f=")==0)
							filter= args[i].Remove(0,args[i].IndexOf('=')+1);
						else

						if(args[i].IndexOf("/l=")==0)
							taglistname= args[i].Remove(0,args[i].IndexOf('=')+1);
						else

                        if(args[i].IndexOf("/ni")==0)
                            noinclude=true;
						else
                        if(args[i].IndexOf("/ng")==0)
                            nogroup=true;
                        else
                        if (args[i].IndexOf("/proj") == 0 || args[i].IndexOf("/project") == 0 || args[i].IndexOf("/device")==0)
                        {
                            string projectvalue = args[i].Remove(0, args[i].IndexOf('=') + 1);
                        }


					}
					else if(args[i].IndexOf('.')==0)// gives the extension
					{
						// A bare extension such as ".xls" keeps the source name, so "a.sy5" would
						// become "a.xls".
						ext=args[i];
						fn2=Path.ChangeExtension(fn1,ext);
					}
					else
					{
						fn2=args[i];
						ext= Path.GetExtension(fn2);
					}

				}


                SymbolHelpers sh=new SymbolHelpers(symbassembly);  
                if (taglistname != null)
                {
                    // The tag list comes as one comma-separated string and is written one tag per
                    // line with empty entries dropped. This happens before export, whatever the
                    // export's result.
                    string taglist = sh.GetTagList();
                    TextWriter tw = new StreamWriter(taglistname);
                    string[] separators = { "," };
                    foreach (string s in taglist.Split(separators, System.StringSplitOptions.RemoveEmptyEntries))
                            tw.WriteLine(s);

                    tw.Close();
                }
 

                if (fn2 == null)
                    fn2 = Path.ChangeExtension(fn1, ext);
                
                // The exporter is looked up by the same helper as the importer, now with the
                // target extension.
                ISymbolDBHandler exporter = SymbolPluginHelpers.GetImporterFromFile(pluginlist, ext);
   
				if (exporter != null)
				{
					
                    string filterexpression=sh.ResolveFilter(filter);

					// NoInclude is set only when asked for, while Group is on unless "/ng" turns
					// it off; the directives kept on load are written back.
					exporter.OptionFlag= (noinclude ? (int)eOptionFlag.NoIfInc : 0)
														| (nogroup ? 0 : (int)eOptionFlag.UseGroups) | (int)eOptionFlag.SaveExtraLines;

					exporter.SaveFile(fn2, symbassembly,filterexpression);

					StErrorMessage em=new StErrorMessage();
					TextWriter twerrors = null;
					// An error file is created only when "/errf" is given and either plug-in has
					// errors. A name starting with "def" becomes the source name with ".ier", e.g.
					// "a.ier".
					if (errorname != null)
					{
						if (importer.GetErrorCount() > 0 || exporter.GetErrorCount() > 0)
						{
							if (errorname.IndexOf("def") == 0)
								errorname = Path.ChangeExtension(fn1, ".ier");
								
							twerrors = new StreamWriter(errorname);

						              
						}
						
					}		
				
					// Importer messages come first, to the file if one was opened, otherwise to
					// the console.
					for (int i=0;i<importer.GetErrorCount();i++)
					{
						importer.GetErrorMessage(i, ref em);
						string txt=string.Format("{0}: {1} : {2}", em.type.ToString(),em.Module,em.Description);
						if (twerrors != null)
							twerrors.WriteLine(txt);
						else
							Console.WriteLine(txt);
					}

					// The same plug-in reads and writes one format: its list, printed above, holds both.
					for (int i=0;exporter!=importer && i<exporter.GetErrorCount();i++)
					{
						exporter.GetErrorMessage(i, ref em);
						string txt=string.Format("{0}: {1} : {2}", em.type.ToString(),em.Module,em.Description);
						if (twerrors != null)
							twerrors.WriteLine(txt);
						else
							Console.WriteLine(txt);
					}
					
					if (twerrors != null)
						twerrors.Close();


					// Only the exporter's errors set the exit code, so importer messages alone
					// still return 0.
					if(exporter.GetErrorCount()>0)
						r_code=1;
					else
						r_code=0;
				}
				else
				{
					Console.WriteLine("No exporter plugin found");
					return 2;
				}
			
            


            }
			
			catch(System.Exception e)
			{
				// Any exception ends the run with its message and code -1, including errors from
				// the plug-ins or file writers.
				Console.WriteLine(e.Message);
				r_code=-1;
			}
			return r_code;
		}
	}
}
