/*
 * Turns a description of a hung array of stacked modules into rigging and tuning results, reading
 * every per-model constant table from the DataSource held in model. ArraySolve is the main path:
 * Input_Interface groups names and splay angles into runs of identical modules, and table rows are
 * copied per run. The combined centre of gravity and the pickup position follow, then joint forces
 * are carried from the bottom module up. Mod_Perno_VGR_SCC supplies pin capacities that feed a set
 * of safety factors whose minimum is returned, and ArraySolveOutputConvert formats an
 * ArraySolveOutput as a short pickup code. Autosplay, Distance and Preset_Calculator work instead
 * from audience points, module geometry and air absorption.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using WelviRa.Model;

namespace WelviRa.ViewModel
{
	public class WelviRaViewModel
	{		
		/// <summary>
		/// Created in the constructor; every table row read by ArraySolve and the val_7000 lookup
		/// in Preset_Calculator come from it.
		/// </summary>
		private DataSource model;
		/// <summary>
		/// AwayFromZero makes midpoints round outward, so 2.5 becomes 3 and -2.5 becomes -3, where
		/// the default Math.Round mode gives 2 and -2. Config numbers, pickup positions and
		/// Autosplay angles all go through this mode.
		/// </summary>
		MidpointRounding rounding = MidpointRounding.AwayFromZero;
		public WelviRaViewModel()				
		{
			this.model = new DataSource();
		}

		public DataSource Model { get { return this.model; } }

		/// <summary>
		/// Chooses which flybar table ArraySolve reads: BASE, the default, keeps model.CF, EXT1
		/// uses model.CF1 and EXT2 model.CF2.
		/// </summary>
		public enum EFlySubtype
		{
			BASE = 1,
			EXT1 = 2,
			EXT2 = 3,
		}

		/// <summary>
		/// Only a single pickup point gives a code; any other count yields "--". With one point, a
		/// set warning flag or a PuntoApp of zero or less yields "X". Otherwise row ConfigNo-1 of
		/// the model's fly table gives the number, then A or B from column 1 and F, C or R from
		/// column 2. A row {3, 1, 2} gives "3-A-C". Models without a fly table return an empty
		/// string.
		/// </summary>
		public string ArraySolveOutputConvert(string model, ArraySolveOutput aso, int n_pickup_points,int nModels)
		{
			string output = "";
			// The row index is 1-based here; some model strings read one row further down, one of
			// them only when more than 12 modules are hung.
			int i = aso.ConfigNo;
			switch(model)
			{
				case "HDL28-A":
				case "HDL50-A":
					if (nModels > 12)
					{
						i = aso.ConfigNo+1;
					}				
				break;
				case "HDL30-A":
					 i = aso.ConfigNo+1;
				break;
				
			}				
			if (n_pickup_points==1)
			{
				if(aso.w_imposs_pos_auto==0 && aso.PuntoApp>0)
				{
					double[,] tableFly = null;
					// Only two model strings have a fly table; every other one, including the
					// third shifted above, leaves with an empty string before any row is read.
					switch(model)
					{
						case "HDL28-A":
							tableFly = DataSource.HDL28_Config_fly;
						break;
						case "HDL30-A":
							tableFly = DataSource.HDL30_Config_fly;
						break;
						default:
							return "";
						
					} 
									
					// Column 0 is printed as a number and columns 1 and 2 as codes; a code outside
					// the listed values adds nothing, so the string can end with a bare dash.
					output += tableFly[i-1,0].ToString()+"-";
					if(tableFly[i-1,1]==1)
					{
						output += "A-";
					}
					if(tableFly[i-1,1]==2)
					{
						output += "B-";
					}
					if(tableFly[i-1,2]==1)
					{						
						output += "F";
					}
					if(tableFly[i-1,2]==2)
					{
						output += "C";
					}
					if(tableFly[i-1,2]==3)
					{
						output += "R";
					}
				}
				else
				{
					output = "X";
				}
			}
			else
			{
				output = "--";
			}			
			return output;
		}

		/// <summary>
		/// Builds per-module data from the model tables, finds the combined centre of gravity with
		/// the flybar, and either picks a pickup hole or splits the load between two points. It
		/// then carries joint forces from the bottom module up and compares them with capacities;
		/// Safety_Factor is the smallest entry of SafetyFactorArray. Several per-joint arrays have
		/// n_tot_app-1 entries, so at least two modules are needed, since Enumerable.Min throws on
		/// an empty sequence.
		/// </summary>
		public ArraySolveOutput ArraySolve(int array_n_tot_speakers, string[] array_name_speakers, double[] splay_angles, int flybar_type, double flybar_tilt_angle, double number_pickup_points, double position_under_flybar, EFlySubtype flybarSubtype = EFlySubtype.BASE)
		{
			InputInterfaceOutput output;
			output = Input_Interface(array_n_tot_speakers, array_name_speakers, splay_angles);
			// The input tilt is negated once here; every later use of the tilt reads
			// flybarTiltDeg.
			double flybarTiltDeg = -flybar_tilt_angle;
			int[] N_B = new int[output.N_AK]; 
			////////////////////////////////
			//	Re-conversione input
			///////////////////////////////		
			double[,] Ang_inp = output.ang_inp;
			// N_B[i] is the module count of run i; their sum n_tot_app is the total module count
			// and sizes every per-module array below.
			for(int i=0;i<output.N_AK;i++)
			{
				N_B[i] = output.N[i]; 
			}			
			int n_tot_app = 0;
			int g = 0;
			while(g<output.N_AK)
			{
				n_tot_app = n_tot_app+N_B[g];
				g = g+1;
			}	
			
			double[] ang_spsm = new double[n_tot_app];
			int K = 0;
			int j;
			// Flattens the column-per-run ang_inp into one splay list in hang order. K counts the
			// modules of earlier runs, so with N_B {3, 2} run 0 fills indices 0..2 and run 1 fills
			// 3..4. The same K offset spreads each per-run table row over its modules throughout
			// the method.
			for(int i =0;i<output.N_AK;i++)
			{
				{
					K =0;
					for(j=0;j<i;j++)
						K =K + N_B[j];
				}
				for(j=0;j<N_B[i];j++)
				{
					ang_spsm[j+K] = Ang_inp[j,i];
				}
			}
			
			///////////////////////////////////
			//	Import vettore modello
			//////////////////////////////////
			double[,] All_Mod2 = model.CC;
			// M holds 1-based table indices, hence the -1 when picking rows; each run gets one row
			// of nine values.
			double[,] Mod_b = new double[output.N_AK,9];
			
			for(int i = 0;i<output.N_AK;i++)
			{
				for(j=0;j<9;j++)
				Mod_b[i,j] =All_Mod2[output.M[i]-1,j];	
			}
			
			/////////////////////////
			//	impostazioni flybar
			////////////////////////
			
			double flybar_mod = flybar_type;
			
			double[,] CF = model.CF;
			// Any subtype other than EXT1 and EXT2 keeps model.CF.
			switch(flybarSubtype)
			{
				case EFlySubtype.EXT1:
					CF = model.CF1;
					break;
				case EFlySubtype.EXT2:
					CF = model.CF2;
					break;
			}
			
			// Each flybar row is 58 values wide and holds two 29-value blocks; splitting them into
			// two rows lets flybar_type 1 or 2 pick one. Only the first run's model, M[0], decides
			// the flybar data.
			double[,] CF2 = new double[2,29];
			for(j = 0;j<29;j++)
			{
				CF2[0,j] = CF[output.M[0]-1,j];
				CF2[1,j] = CF[output.M[0]-1,j+29];		
			}
			
			/////////////////////////
			//	PVGR
			////////////////////////
			double[,] All_PVGR = model.PVGR;
			double[,] PVGR = new double[output.N_AK,16];
			
			for(int i = 0;i<output.N_AK;i++)
			{
				for(j=0;j<16;j++)
					PVGR[i,j] = All_PVGR[output.M[i]-1,j];
			}		
	
			///////////////////////////
			//	BRACKET
			/////////////////////////
			double[,] All_BP = model.BPC;
			double[,] BP = new double[output.N_AK,12];
			for(int i = 0;i<output.N_AK;i++)
			{
				for(j=0;j<12; j++)
				{
					BP[i,j] = All_BP[output.M[i]-1,j];
				}
			}	
			
			// BPFa stays empty unless the first run's bracket row has a nonzero column 11; then
			// row 0 of model.BPF is copied and later replaces module 0's bracket values.
			double[] BPFa = new double[0];
			
			if(BP[0,11] != 0)
			{
				All_BP = model.BPF;
				BPFa= new double[11];
				for(j=0;j<11;j++)
				{
					BPFa[j] = All_BP[0,j];
				}
			}
			
			//////////////////////////
			//	PERNO
			/////////////////////////
			double[,] All_P = model.SPC;
			double[,] P = new double[output.N_AK,10];
			
			for(int i =0;i<output.N_AK;i++)
			{
				for(j=0;j<10;j++)
				{
					P[i,j] = All_P[output.M[i]-1,j];
				}
			}
			
			///////////////////////////
			//	FLYBAR
			///////////////////////////
			double[,] All_SFA = model.SFA;
			int flybar_n_mod = flybar_type;
			// SFA is sized by flybar_type, so its second row exists only for type 2; like CF2 it
			// splits one 38-value row into two 19-value blocks.
			double[,] SFA = new double[flybar_n_mod,19];
			for(j=0;j<19;j++)
			{
				SFA[0,j] = All_SFA[output.M[0]-1,j];
				if (flybar_n_mod>1)
				{
					SFA[1,j] = All_SFA[output.M[0]-1,j+19];
				}
			}
			
			double[,] All_SFC = model.SFC;
			double[,] SFC = new double[output.N_AK,21];
			
			for(int i = 0; i<output.N_AK;i++)
			{
				for(j = 0;j<21;j++)
				SFC[i,j] = All_SFC[output.M[i]-1,j];
			}           
			
			double[,] All_SAC = model.SAC;
			double[,] SAC = new double[output.N_AK,28];
			for(int i = 0;i<output.N_AK;i++)
			{
				for(j=0;j<28;j++)
				SAC[i,j] = All_SAC[output.M[i]-1,j];
			}
			
			////////////////////////////////////////
			//	center
			/////////////////////////////////////////
			double[,] All_CU = model.CU;
			double[,] CU = new double[output.N_AK,10];
			for(int i =0;i<output.N_AK;i++)
			{
				for(j = 0;j<10;j++)
				CU[i,j] = All_CU[output.M[i]-1,j];
			}		
		
			//////////////////////////////
			//	Array
			////////////////////////////
			
			int FB_warning = 0;
			int Config_NUmber = 0;
			int SHole = 1;
			double Rear_Load = 0;
			double Front_Load = 0;
			double SF_VGR = 0;
			double SF_PIN = 0;
			double SF_bracket = 0;
			double SF_bracket_fly = 0;
			double SF_flybar = 0;
			double SF_SFC = 0;
			double SF_SAC = 0;
			double Safety_Factor = 0;
			double[] M_V = new double[n_tot_app];
			double[] Rosp = new double[n_tot_app];
			double[] Xg = new double[n_tot_app];
			double[] Lmod = new double[n_tot_app];
			double[] Ang_off = new double[n_tot_app];
			
			// Column 0 becomes the per-module weight M_V used in every weighted centre below,
			// column 2 is converted from degrees to radians, column 3 is the link length Lmod and
			// column 8 an angle offset in degrees.
			for(int i = 0;i<output.N_AK;i++)
			{
				K = 0;
				if(i!=0)
				{
					for(j=0;j<i;j++)
						K = K + N_B[j];
				}
				for(j =0;j<N_B[i];j++)
				{
					M_V[j+K] = Mod_b[i,0];
					Rosp[j+K] = Mod_b[i,1];
					Xg[j+K] = Mod_b[i,2]*Math.PI/180;
					Lmod[j+K] = Mod_b[i,3];
					Ang_off[j+K] = Mod_b[i,8];
				}
			}
			
			double[] rcg = new double[n_tot_app];
			double[] rcgz = new double[n_tot_app];
			
			for(int i = 0;i<n_tot_app;i++)
			{
				rcg[i] = 1;
				rcgz[i] = 1;
			}
			double[] Hangfromflv = new double[n_tot_app];
			double[] Xg_i = new double[n_tot_app];
			double[] rcgx = new double[n_tot_app];
			double[] rcgy = new double[n_tot_app];
			
			//rcg calculation
			ang_spsm[0] = 0;
			// The first splay was just zeroed, so module 0 hangs at its own Ang_off only.
			// Hangfromflv[i] is Ang_off[i] plus the running splay sum in degrees, and rcgx and
			// rcgy resolve Lmod along that angle.
			for(int i = 0;i<n_tot_app;i++)
			{
				double temp = Ang_off[i];
				for(j = 0;j<=i;j++)
				temp = temp + ang_spsm[j];
				
				Hangfromflv[i] = temp;
				double temp_rad = Hangfromflv[i]*Math.PI/180;
				
				rcgx[i] = (Lmod[i]*Math.Sin(temp_rad));
				rcgy[i] = (Lmod[i]*Math.Cos(temp_rad));
			}

			// Each module's offset point is its own Rosp projected at Xg minus the running splay
			// angle, plus the summed link components rcgx and rcgy of all modules above it; module
			// 0 has none.
			for(int i = 0;i<n_tot_app;i++)
			{
				double temp1 = 0;
				double temp2 = 0;
				double temp3 = 0;
				
				for(j = 0;j<=i;j++)
				{
					temp3 = temp3+ang_spsm[j];
				}
				Xg_i[i] = temp3;
				
				if(i != 0)
				{
					for(j = 0;j<i;j++)
					{
						temp1 = temp1+rcgx[j];
						temp2 = temp2+rcgy[j];
					}
				}
				//cluster version
				rcg[i] = Rosp[i]*Math.Cos(Xg[i]-Xg_i[i]*Math.PI/180) + temp1;
					
				rcgz[i] = Rosp[i]*Math.Sin(Xg[i]-Xg_i[i]*Math.PI/180) + temp2;
			}
			
			double rcg_TotL = 0;
			double rcg_TotT = 0;
			double rcg_TotX = 0;
			double rcgT = 0;
			double rcgL = 0;
			
			// rcg_TotX is the total weight, and rcgL and rcgT are the weight-averaged positions,
			// hence the division by it.
			for(int i = 0;i<n_tot_app;i++)
			{
				
				rcg_TotX = rcg_TotX+M_V[i];
				rcg_TotL = rcg_TotL + rcg[i]*M_V[i];
				rcg_TotT = rcg_TotT+ rcgz[i]*M_V[i];
			}
			rcgL = rcg_TotL/rcg_TotX;
			rcgT = rcg_TotT/rcg_TotX;
			
			///////////
			//	flybar
			//////////
	
			double dir = 0;
			int state = 0;
			double[] LAFLY = new double[29];
			// Loads the CF2 row chosen by flybar_mod into LAFLY, a separate array, so the table is
			// not changed. When LAFLY[8] is nonzero and position_under_flybar is 2, it is added to
			// LAFLY[9]; position 1 keeps LAFLY[9] as it is. Setting state to 2 ends both loops.
			while(state==0)
			{
				dir = flybar_mod;
				if (dir == 1 || dir == 2)
				{
					for(j=0;j<29;j++)
						LAFLY[j] = CF2[(int)dir-1,j];
					
					state = 2;
					if(LAFLY[8] != 0)
					{
						state = 1;
						while(state==1)
						{
							if(position_under_flybar == 1)
							{
								state = 2;
							}
							if(position_under_flybar == 2)
							{
								state = 2;
								LAFLY[9] = LAFLY[9]+LAFLY[8];
							}
						}
					}
				}
			}	

			//////warning
			double Front_L_T = Math.Sqrt(Math.Pow(rcgL,2)+Math.Pow(rcgT,2));
			// The array's centre becomes a distance and an angle, the angle is turned by LAFLY[13]
			// degrees, and the projected parts are added to the offsets LAFLY[9] and LAFLY[10].
			double gamma_T = Math.Atan(rcgL/rcgT);
			double gamma = gamma_T+LAFLY[13]*Math.PI/180;

			double Px_FL = Front_L_T*Math.Sin(gamma);	
			double Py_FL = Front_L_T*Math.Cos(gamma);			
			double F_LXtot = Px_FL+LAFLY[9];	
			double F_LYtot = Py_FL+LAFLY[10];
			// Combined centre of the array at (F_LXtot, F_LYtot) with weight rcg_TotX and the
			// point (LAFLY[6], LAFLY[7]) with weight LAFLY[0]. F_Lx_tilt shifts the horizontal
			// position by CG_Y times the tangent of the tilt, so at zero tilt it equals CG_X.
			double CG_X = (F_LXtot*rcg_TotX+LAFLY[6]*LAFLY[0])/(rcg_TotX+LAFLY[0]);
			double CG_Y = (F_LYtot*rcg_TotX+LAFLY[7]*LAFLY[0])/(rcg_TotX+LAFLY[0]);
			double TotalLoad = rcg_TotX+LAFLY[0];
			double F_Lx_tilt=CG_X+CG_Y*Math.Tan(flybarTiltDeg*Math.PI/180);
			
			// sc_ex bounds the config index: LAFLY[1]*LAFLY[2], less 2 when LAFLY[2] is 2 and a
			// further 2 when LAFLY[5] is set. For example 10 and 2 give 20, then 18, then 16; only
			// an index above sc_ex+1 raises the warning.
			double sc_ex = LAFLY[1]*LAFLY[2];				
			
			if(LAFLY[2] == 2)
			{
				sc_ex = sc_ex -2;
				if (LAFLY[5] != 0)
				{
					sc_ex = sc_ex -2;
				}
			}
			double sh_pos=0;
			//adding another approximation index to handle onehole configuration
			double sTmp=0;
			// One pickup point: F_Lx_tilt over the step sTmp = LAFLY[3]/LAFLY[2] gives a
			// configuration index. Left of zero the index is zero or negative, sh_pos is 0 and
			// neither hole nor warning is set. Otherwise one is added: sTmp 25 and F_Lx_tilt 60
			// give round(3.4) = 3.
			if (number_pickup_points == 1)	// one pick up point
			{					
				sTmp = LAFLY[3]/LAFLY[2];
				if(F_Lx_tilt < 0)
				{
					Config_NUmber = (int)Math.Round(F_Lx_tilt/sTmp,rounding);
					sh_pos = 0;
				}
				else
				{
					Config_NUmber = (int)Math.Round(F_Lx_tilt/sTmp+1,rounding);
					
					if(LAFLY[5] ==0)
					{
						// Config_NUmber is an int but LAFLY[2] is a double, so the division is
						// real: 3 over 2 is 1.5, which rounds away from zero to 2.
						sh_pos = Math.Round(Config_NUmber/LAFLY[2],rounding);
					}
					else
					{
						/// normal config if sh_Pos > arc - "+1" extra distance if there is a defined plus mod to adjust the sh_pos under flyb
						double sLambdaVal =(LAFLY[5]-1)*LAFLY[3]+LAFLY[4]/2-LAFLY[28]; /// effective arc to be equipped!!
						double lowRangeLambdaVal =sLambdaVal-LAFLY[4]/2-2*LAFLY[28];	 /// half effective lambdaVal
						double highRangeLambdaVal =sLambdaVal+LAFLY[4]/2+2*LAFLY[28];	 /// adding in the middle the "+1" to index gap
					
						// Four bands around sLambdaVal: below the low edge the plain formula
						// holds; up to sLambdaVal the index is pinned to (LAFLY[5]-1)*LAFLY[2]; up
						// to the high edge it is that plus one with sh_pos offset by 2; beyond it
						// the index counts steps from the high edge with the same +1 and +2.
						if(F_Lx_tilt < lowRangeLambdaVal)
						{						/// before the position of single bar on one hole 
							sh_pos = Math.Round(Config_NUmber/LAFLY[2],rounding);
						}
						else if(F_Lx_tilt < sLambdaVal)
						{						/// in areas of single bar on one hole
							Config_NUmber = (int)Math.Round((LAFLY[5]-1)*LAFLY[2],rounding);
							sh_pos = Math.Round(Config_NUmber/LAFLY[2],rounding);
						}
						else if(F_Lx_tilt < highRangeLambdaVal)
						{						/// in areas of the two bars on one hole
							Config_NUmber = (int)Math.Round((LAFLY[5]-1)*LAFLY[2]+1,rounding); 
							sh_pos = Math.Round((Config_NUmber+2)/LAFLY[2],rounding);
						}
						else if(F_Lx_tilt!=0)
						{						/// after two bars on one hole, normal procedure with +1 adjustment, pulley fix
							Config_NUmber = (int)Math.Round((F_Lx_tilt-highRangeLambdaVal)/sTmp + (LAFLY[5]-1)*LAFLY[2]+1,rounding);
							sh_pos = Math.Round((Config_NUmber+2)/LAFLY[2],rounding);
						}
					}
					
					// Inside 0..sc_ex+1 and with more than one hole per position, an index
					// divisible by LAFLY[2] selects hole 2 and any other hole 1; LAFLY[2] 2 and
					// index 4 give hole 2. Above sc_ex+1 the warning flag is set, which
					// ArraySolveOutputConvert shows as "X".
					if(Config_NUmber>=0 && Config_NUmber<=sc_ex+1)
					{
						if(LAFLY[2]>1)
						{
							if(Config_NUmber%LAFLY[2]==0)
							{
								SHole = 2;
							}
							else
							{
								SHole = 1;
							}
						}
					}
					else
					{
						if(Config_NUmber>sc_ex+1)
						{
							FB_warning = 1;
						}
					}
				}	
			}		
			else
			{
				// Two pickup points split TotalLoad by the lever rule over the span L_Lamda, so
				// the two parts always add up to TotalLoad: span 1000, F_Lx_tilt 250 and TotalLoad
				// 400 give Rear_Load 100 and Front_Load 300. Any other pickup count leaves both
				// loads, sh_pos and the config index at zero.
				if(number_pickup_points == 2)
				{
					sh_pos = 0;
					double L_Lamda = 0;
					if(LAFLY[4] == 0)
					{
						L_Lamda = (LAFLY[1]-1+1/LAFLY[2])*LAFLY[3];
					}
					else
					{
						L_Lamda = (LAFLY[1]-2+1/LAFLY[2])*LAFLY[3]+LAFLY[5];
					}
					Rear_Load = TotalLoad*F_Lx_tilt/L_Lamda;
					Front_Load = TotalLoad*(L_Lamda-F_Lx_tilt)/L_Lamda;
				}
			}		
			
			double[] Aang = new double[n_tot_app];
			double[] Hang2 = new double[n_tot_app];
			double[] Xgn = new double[n_tot_app];
			double[] Hang3 = new double[n_tot_app];
			// Column 5 becomes the angle Aang in radians, column 4 the arm Hang2 divided into F_G,
			// and columns 6 and 7 the hole values that feed Hole_L and Hole_D one joint later.
			for(int i = 0;i<output.N_AK;i++)
			{				
				K = 0;
				if(i!=0)
				{
					for(j = 0;j<i;j++)
						K = K+N_B[j];
				}
				for(j = 0;j<N_B[i];j++)
				{
					Aang[j+K] = Mod_b[i,5]*Math.PI/180;
					Hang2[j+K] = Mod_b[i,4];
					Xgn[j+K] = Mod_b[i,6];
					Hang3[j+K] = Mod_b[i,7];
				}
			}

			// Xg2 is each module's absolute angle in radians: a right angle minus the tilt, then
			// less each splay from index 1 on, and finally less Ang_off. The reversed copies made
			// from here on put the bottom module at index 0 for the bottom-up sums.
			double[] Xg2 = new double[n_tot_app];
			Xg2[0] = Math.PI/2 - flybarTiltDeg*Math.PI/180;
			for(int i = 1;i<n_tot_app;i++)
			{
				Xg2[i] = Xg2[i-1]-ang_spsm[i]*Math.PI/180;
			}
			
			for(int i = 0;i<n_tot_app;i++)
			{
				Xg2[i] = Xg2[i]-Ang_off[i]*Math.PI/180;
			}
			double[] Xg2r =new double[Xg2.Length];
			Array.Copy(Xg2, Xg2r, Xg2.Length);
			Array.Reverse(Xg2r);
			
			// Hole data are shifted by one joint: index 0 comes from LAFLY[11] and LAFLY[12], and
			// joint i+1 takes module i's values.
			double[] Hole_L = new double[n_tot_app];
			Hole_L[0] = LAFLY[11];
			double[] Hole_D = new double[n_tot_app];
			Hole_D[0] = LAFLY[12];
			for(int i = 0;i<n_tot_app-1;i++)
			{
				Hole_L[i+1] = Xgn[i];
				Hole_D[i+1] = Hang3[i];
			}
			
			double[] Hole_C = new double[n_tot_app];
			for(int i = 0;i<n_tot_app;i++)
			{
				Hole_C[i] = Hole_L[i]-Hole_D[i]/2;
			}
			
			// With Hole_L 40 and Hole_D 20, Hole_C is 30 and Hole_ratio (30 + 20)/20 = 2.5.
			double[] Hole_ratio = new double[n_tot_app];
			for(int i = 0;i<n_tot_app;i++)
			{
				Hole_ratio[i] = (Hole_C[i]+Hole_D[i])/Hole_D[i];
			}
			
			// Angspsm puts the tilt in place of the first splay. Its reversed copy Angspsmr is
			// taken before the conversion to radians, so Xgr2 subtracts degrees.
			double[] Angspsm =new double[n_tot_app];
			Angspsm[0] = flybarTiltDeg;
			for (int i = 1;i<n_tot_app;i++)
			{
				Angspsm[i] = ang_spsm[i];
			}
			
			double[] Angspsmr =new double[Angspsm.Length];
			Array.Copy(Angspsm, Angspsmr, Angspsm.Length);
			Array.Reverse(Angspsmr);
			
			for(int i = 0;i<Angspsm.Length;i++)
			{
				Angspsm[i] = Angspsm[i]*Math.PI/180;
			}
			
			double[] Xgr =new double[Xg.Length];
			Array.Copy(Xg, Xgr, Xg.Length);
			Array.Reverse(Xgr);
			
			// Bottom-first, Xgr2[i] is the module's Xg in degrees minus the splays of that module
			// and all above it, the tilt included, then converted back to radians.
			double[] Xgr2 =new double[n_tot_app];
			for(int i = 0;i<n_tot_app;i++)
			{
				Xgr2[i] = Xgr[i]*180/Math.PI;
				for(j = i;j<n_tot_app;j++)
				{
					Xgr2[i] = Xgr2[i] - Angspsmr[j];
				}
			}
			
			for(int i = 0; i<Xgr2.Length;i++)
			{
				Xgr2[i] = Xgr2[i]*Math.PI/180;
			}
			
			double[] RospR =new double[Rosp.Length];
			Array.Copy(Rosp, RospR, Rosp.Length);
			Array.Reverse(RospR);
			
			// RCGr projects each module's Rosp and rcgrr each link's Lmod by a cosine, both in
			// bottom-first order.
			double[] RCGr =new double[n_tot_app];
			for(int i = 0;i<n_tot_app;i++)
			{
				RCGr[i] = RospR[i]*Math.Cos(Xgr2[i]);
			}
			
			double[] rcgrr =new double[n_tot_app];
			double[] LmodR =new double[Lmod.Length];
			Array.Copy(Lmod, LmodR, Lmod.Length);
			Array.Reverse(LmodR);
			for(int i = 0;i<n_tot_app;i++)
			{
				rcgrr[i] = LmodR[i]*Math.Cos(Xg2r[i]);
			}
			
			// Mcum sums weight from the bottom up; Fweight flips it back and multiplies by 9.8, so
			// Fweight[i] covers module i and everything below it. Weights {30, 20, 10} top to
			// bottom give Mcum {10, 30, 60} and Fweight {588, 294, 98}.
			double[] Mcum =new double[n_tot_app];
			double[] M_Vr =new double[M_V.Length];
			Array.Copy(M_V, M_Vr, M_V.Length);
			Array.Reverse(M_Vr);
			Mcum[0] = M_Vr[0];
			for(int i = 1;i<n_tot_app;i++)
			{
				Mcum[i] = M_Vr[i]+Mcum[i-1];
			}
			
			double[] Fweight =new double[Mcum.Length];
			Array.Copy(Mcum, Fweight, Mcum.Length);
			Array.Reverse(Fweight);
			for(int i = 0;i<Fweight.Length;i++)
			{
				Fweight[i] = Fweight[i]*9.8;
			}
			
			// FGV is the weighted lever of the part hanging from each joint, built bottom-up: the
			// new module's RCGr weighted by its own weight, plus the lower part moved by the link
			// span rcgrr and weighted by its cumulative weight. F_G divides the moment Fweight
			// times that lever by the arm Hang2*cos(Aang).
			double[] FGV =new double[n_tot_app];
			FGV[0] = RCGr[0];
			for(int i = 1;i<n_tot_app;i++)
			{
				FGV[i] = (RCGr[i]*M_Vr[i]+(rcgrr[i]+FGV[i-1])*Mcum[i-1])/Mcum[i];
			}
			
			double[] FGVr =new double[FGV.Length];
			Array.Copy(FGV, FGVr, FGV.Length);
			Array.Reverse(FGVr);
			
			double[] F_G =new double[n_tot_app];
			for(int i = 0;i < n_tot_app;i++)
			{
				F_G[i] = Fweight[i]*FGVr[i]/(Hang2[i]*Math.Cos(Aang[i]));
			}
			
			// The top joint, index 0, resolves against the tilt Angspsm[0]; every other joint
			// resolves against Xg2 of the module above it.
			double[] RG =new double[n_tot_app];
			for (int i = 0; i<n_tot_app;i++)
			{
				if(i == 0)
				{
					RG[i] = (Math.Abs(F_G[i]*Math.Sin(Angspsm[i])));
				}
				else
				{
					RG[i] = (Math.Abs(F_G[i]*Math.Cos(Xg2[i-1])));
				}
			}
			
			double[] xG =new double[n_tot_app];
			xG[0] = Fweight[0]-F_G[0]*Math.Cos(Angspsm[0]);
			for(int i = 1; i<n_tot_app;i++)
			{
				xG[i] = Fweight[i]-F_G[i]*Math.Sin(Xg2[i-1]);
			}
			
			// RG2 and xG2 turn that pair into the joint's frame; the Abs calls keep the cross
			// terms' sign fixed whatever quadrant the angle is in.
			double[] RG2 =new double[n_tot_app];
			for(int i = 0;i<n_tot_app;i++)
			{
				if(i == 0)
				{
					RG2[i] = RG[i]*Math.Cos(Angspsm[i])+xG[i]*Math.Abs(Math.Sin(Angspsm[i]));
				}
				else
				{
					RG2[i] = RG[i]*Math.Sin(Xg2[i-1])+xG[i]*Math.Abs(Math.Cos(Xg2[i-1]));
				}
			}
			
			double[] xG2 =new double[n_tot_app];
			for(int i =0; i<n_tot_app;i++)
			{
				if(i==0)
				{
					xG2[i] = xG[i]*Math.Cos(Angspsm[i])-RG[i]*Math.Abs(Math.Sin(Angspsm[i]));
				}
				else
				{
					xG2[i] = xG[i]*Math.Sin(Xg2[i-1])-RG[i]*Math.Abs(Math.Cos(Xg2[i-1]));
				}
			}
			
			// Fygi is RG2 times the hole offset; dividing by Hole_D gives an added force, set to 0
			// where Hole_D is zero so nothing is divided by zero. SF_RCG adds half of it to RG2
			// and, below the top joint, also combines half of xG2 at right angles.
			double[] Fygi =new double[n_tot_app];
			for(int i = 0;i<n_tot_app;i++)
			{
				Fygi[i] = RG2[i]*Hole_L[i];
			}
			
			//hole factor rcg
			double[] shfactrcg = new double[n_tot_app];
			for(int i =0;i<n_tot_app;i++)
			{
				if(Hole_D[i] == 0)
				{
					shfactrcg[i] = 0;
				}
				else
				{
					shfactrcg[i] = Fygi[i]/Hole_D[i];
				}
			}
			
			double[] SF_RCG =new double[n_tot_app];
			for(int i = 0;i<n_tot_app;i++)
			{
				if(i == 0)
					SF_RCG[i] = Math.Abs(RG2[i]+shfactrcg[i]/2);
				else
					SF_RCG[i] = Math.Sqrt(Math.Pow(RG2[i]+shfactrcg[i]/2,2)+Math.Pow(xG2[i]/2,2));
			}
			
			// Per-module divisors, bracket column 10 for F_G and SFC column 2 for the joint
			// forces; every later safety factor is taken against these divided forces.
			double[] BPdiv =new double[n_tot_app];
			double[] SFCdiv =new double[n_tot_app];
			for(int i = 0;i<output.N_AK;i++)
			{
				K = 0;
				if(i!=0)
				{
					for(j = 0;j<i;j++)
						K = K+N_B[j];
				}
				for(j = 0;j<N_B[i];j++)
				{
					BPdiv[j+K] = BP[i,10];
					SFCdiv[j+K] = SFC[i,2];
				}
			}
			
			for(int i = 0;i<n_tot_app;i++)
			{
				F_G[i] = F_G[i]/BPdiv[i];
				RG2[i] = RG2[i]/SFCdiv[i];
				xG2[i] = xG2[i]/SFCdiv[i];
				SF_RCG[i] = SF_RCG[i]/SFCdiv[i];
				shfactrcg[i] = shfactrcg[i]/SFCdiv[i];
			}
			
			/////////////////////////
			//	PVGR data per module
			////////////////////////
			double[] PV_RP02A = new double[n_tot_app];
			double[] PV_DEA = new double[n_tot_app];
			double[] PV_DIA = new double[n_tot_app];
			double[] PV_RP02P = new double[n_tot_app];
			double[] PV_DEP = new double[n_tot_app];
			double[] PV_DIP = new double[n_tot_app];
			double[] PV_nP = new double[n_tot_app];
			double[] PV_nA = new double[n_tot_app];
			// PVGR columns 0, 2, 3 and 4, 6, 7 feed the two VGR sides, 8 to 13 the pins, and 14
			// and 15 the counts nP and nA that multiply the capacities.
			for(int i = 0;i<output.N_AK;i++)
			{
				K = 0;
				if(i!=0)
				{
					for(j = 0;j<i;j++)
						K = K+N_B[j];
				}
				for(j = 0;j<N_B[i];j++)
				{
					PV_RP02A[j+K] = PVGR[i,0];
					PV_DEA[j+K] = PVGR[i,2];
					PV_DIA[j+K] = PVGR[i,3];
					PV_RP02P[j+K] = PVGR[i,4];
					PV_DEP[j+K] = PVGR[i,6];
					PV_DIP[j+K] = PVGR[i,7];
					PV_nP[j+K] = PVGR[i,14];
					PV_nA[j+K] = PVGR[i,15];
				}
			}
			
			double[] PIN_RP02 = new double[n_tot_app];
			double[] PIN_tau = new double[n_tot_app];
			double[] PIN_DEA = new double[n_tot_app];
			double[] PIN_DIA = new double[n_tot_app];
			double[] PIN_DEP = new double[n_tot_app];
			double[] PIN_DIP = new double[n_tot_app];
			double[] PIN_areaA = new double[n_tot_app];
			double[] PIN_areaP = new double[n_tot_app];
			// Pin areas are annulus areas pi*(De^2 - Di^2)/4, so a solid pin has Di 0.
			for(int i = 0;i<output.N_AK;i++)
			{
				K = 0;
				if(i!=0)
				{
					for(j = 0;j<i;j++)
						K = K+N_B[j];
				}
				for(j = 0;j<N_B[i];j++)
				{
					PIN_RP02[j+K] = PVGR[i,8];
					PIN_tau[j+K] = PVGR[i,9];
					PIN_DEA[j+K] = PVGR[i,10];
					PIN_DIA[j+K] = PVGR[i,11];
					PIN_DEP[j+K] = PVGR[i,12];
					PIN_DIP[j+K] = PVGR[i,13];
					PIN_areaA[j+K] = Math.PI*(Math.Pow(PIN_DEA[j+K],2)-Math.Pow(PIN_DIA[j+K],2))/4;
					PIN_areaP[j+K] = Math.PI*(Math.Pow(PIN_DEP[j+K],2)-Math.Pow(PIN_DIP[j+K],2))/4;
				}
			}
			
			/////////////////////////
			//	bracket data per module
			////////////////////////
			double[] BP_L = new double[n_tot_app];
			double[] BP_Tpos = new double[n_tot_app];
			double[] BP_Tneg = new double[n_tot_app];
			double[] BP_W = new double[n_tot_app];
			double[] BP_H1 = new double[n_tot_app];
			double[] BP_H2 = new double[n_tot_app];
			for(int i = 0;i<output.N_AK;i++)
			{
				K = 0;
				if(i!=0)
				{
					for(j = 0;j<i;j++)
						K = K+N_B[j];
				}
				for(j = 0;j<N_B[i];j++)
				{
					BP_L[j+K] = BP[i,0];
					BP_Tpos[j+K] = BP[i,2];
					BP_Tneg[j+K] = BP[i,3];
					BP_W[j+K] = BP[i,4];
					BP_H1[j+K] = BP[i,5];
					BP_H2[j+K] = BP[i,6];
				}
			}
			// When the first run's bracket row flags it, module 0 takes its bracket values from
			// BPFa instead.
			if(BP[0,11] != 0)
			{
				BP_L[0] = BPFa[0];
				BP_Tpos[0] = BPFa[2];
				BP_Tneg[0] = BPFa[3];
				BP_W[0] = BPFa[4];
				BP_H1[0] = BPFa[5];
				BP_H2[0] = BPFa[6];
			}
			
			/////////////////////////
			//	perno data per module
			////////////////////////
			double[] P_posA = new double[n_tot_app];
			double[] P_negA = new double[n_tot_app];
			double[] P_posB = new double[n_tot_app];
			double[] P_negB = new double[n_tot_app];
			for(int i = 0;i<output.N_AK;i++)
			{
				K = 0;
				if(i!=0)
				{
					for(j = 0;j<i;j++)
						K = K+N_B[j];
				}
				for(j = 0;j<N_B[i];j++)
				{
					P_posA[j+K] = P[i,6];
					P_negA[j+K] = P[i,7];
					P_posB[j+K] = P[i,8];
					P_negB[j+K] = P[i,9];
				}
			}
			
			// A type-2 flybar with dir 2 uses the second SFA block; any other combination uses the
			// first.
			double[] LASFA = new double[19];
			if(flybar_n_mod == 2 && dir == 2)
			{
				for(j = 0;j<19;j++)
					LASFA[j] = SFA[1,j];
			}
			else
			{
				for(j = 0;j<19;j++)
					LASFA[j] = SFA[0,j];
			}
			
			/////////////////////////
			//	SFC data per module
			////////////////////////
			double[] SFC0 = new double[n_tot_app];
			double[] SFC7 = new double[n_tot_app];
			double[] SFC8 = new double[n_tot_app];
			double[] SFC9 = new double[n_tot_app];
			double[] SFC10 = new double[n_tot_app];
			double[] SFC11 = new double[n_tot_app];
			double[] SFC12 = new double[n_tot_app];
			double[] SFC13 = new double[n_tot_app];
			double[] SFC14 = new double[n_tot_app];
			double[] SFC16 = new double[n_tot_app];
			double[] SFC17 = new double[n_tot_app];
			double[] SFC19 = new double[n_tot_app];
			double[] SFC20 = new double[n_tot_app];
			for(int i = 0;i<output.N_AK;i++)
			{
				K = 0;
				if(i!=0)
				{
					for(j = 0;j<i;j++)
						K = K+N_B[j];
				}
				for(j = 0;j<N_B[i];j++)
				{
					SFC0[j+K] = SFC[i,0];
					SFC7[j+K] = SFC[i,7];
					SFC8[j+K] = SFC[i,8];
					SFC9[j+K] = SFC[i,9];
					SFC10[j+K] = SFC[i,10];
					SFC11[j+K] = SFC[i,11];
					SFC12[j+K] = SFC[i,12];
					SFC13[j+K] = SFC[i,13];
					SFC14[j+K] = SFC[i,14];
					SFC16[j+K] = SFC[i,16];
					SFC17[j+K] = SFC[i,17];
					SFC19[j+K] = SFC[i,19];
					SFC20[j+K] = SFC[i,20];
				}
			}
			
			/////////////////////////
			//	SAC data per module
			////////////////////////
			double[] SAC0 = new double[n_tot_app];
			double[] SAC2 = new double[n_tot_app];
			double[] SAC5 = new double[n_tot_app];
			double[] SAC6 = new double[n_tot_app];
			double[] SAC7 = new double[n_tot_app];
			double[] SAC8 = new double[n_tot_app];
			double[] SAC9 = new double[n_tot_app];
			double[] SAC10 = new double[n_tot_app];
			double[] SAC11 = new double[n_tot_app];
			double[] SAC12 = new double[n_tot_app];
			double[] SAC13 = new double[n_tot_app];
			double[] SAC14 = new double[n_tot_app];
			double[] SAC15 = new double[n_tot_app];
			double[] SAC18 = new double[n_tot_app];
			double[] SAC19 = new double[n_tot_app];
			double[] SAC20 = new double[n_tot_app];
			double[] SAC21 = new double[n_tot_app];
			double[] SAC22 = new double[n_tot_app];
			double[] SAC23 = new double[n_tot_app];
			double[] SAC25 = new double[n_tot_app];
			double[] SAC26 = new double[n_tot_app];
			double[] SAC27 = new double[n_tot_app];
			for(int i = 0;i<output.N_AK;i++)
			{
				K = 0;
				if(i!=0)
				{
					for(j = 0;j<i;j++)
						K = K+N_B[j];
				}
				for(j = 0;j<N_B[i];j++)
				{
					SAC0[j+K] = SAC[i,0];
					SAC2[j+K] = SAC[i,2];
					SAC5[j+K] = SAC[i,5];
					SAC6[j+K] = SAC[i,6];
					SAC7[j+K] = SAC[i,7];
					SAC8[j+K] = SAC[i,8];
					SAC9[j+K] = SAC[i,9];
					SAC10[j+K] = SAC[i,10];
					SAC11[j+K] = SAC[i,11];
					SAC12[j+K] = SAC[i,12];
					SAC13[j+K] = SAC[i,13];
					SAC14[j+K] = SAC[i,14];
					SAC15[j+K] = SAC[i,15];
					SAC18[j+K] = SAC[i,18];
					SAC19[j+K] = SAC[i,19];
					SAC20[j+K] = SAC[i,20];
					SAC21[j+K] = SAC[i,21];
					SAC22[j+K] = SAC[i,22];
					SAC23[j+K] = SAC[i,23];
					SAC25[j+K] = SAC[i,25];
					SAC26[j+K] = SAC[i,26];
					SAC27[j+K] = SAC[i,27];
				}
			}
			
			/////////////////////////
			//	pin geometry, A side
			////////////////////////
			double[] s_LA = new double[n_tot_app+1];
			double[] t_sfiA = new double[n_tot_app+1];
			double[] s_SA = new double[n_tot_app+1];
			double[] t_sfeA = new double[n_tot_app+1];
			double[] L_totA = new double[n_tot_app+1];
			double[] t_spA = new double[n_tot_app+1];
			// Pin geometry arrays have n_tot_app+1 entries: index 0 is the flybar joint, filled
			// from LASFA and LAFLY after the loop, and index i+1 is module i.
			for(int i = 0;i<output.N_AK;i++)
			{
				K = 0;
				if(i!=0)
				{
					for(j = 0;j<i;j++)
						K = K+N_B[j];
				}
				for(j = 0;j<N_B[i];j++)
				{
					s_LA[j+K+1] = CU[i,0];
					t_sfiA[j+K+1] = CU[i,1];
					s_SA[j+K+1] = CU[i,2];
					t_sfeA[j+K+1] = CU[i,3];
					L_totA[j+K+1] = CU[i,4];
				}
			}
			s_LA[0] = LASFA[7];
			t_sfiA[0] = LASFA[15];
			s_SA[0] = LAFLY[14];
			t_sfeA[0] = LAFLY[15];
			L_totA[0] = LAFLY[16];
			// t_spA is what remains after the two inner and two outer parts: (L_tot - s_L)/2 -
			// t_sfi - t_sfe.
			for(int i = 0;i<n_tot_app+1;i++)
			{
				t_spA[i] = (L_totA[i]-s_LA[i])/2-t_sfiA[i]-t_sfeA[i];
			}
			
			/////////////////////////
			//	pin geometry, P side
			////////////////////////
			double[] s_LP = new double[n_tot_app+1];
			double[] t_sfiP = new double[n_tot_app+1];
			double[] s_SP = new double[n_tot_app+1];
			double[] t_sfeP = new double[n_tot_app+1];
			double[] L_totP = new double[n_tot_app+1];
			double[] t_spP = new double[n_tot_app+1];
			for(int i = 0;i<output.N_AK;i++)
			{
				K = 0;
				if(i!=0)
				{
					for(j = 0;j<i;j++)
						K = K+N_B[j];
				}
				for(j = 0;j<N_B[i];j++)
				{
					s_LP[j+K+1] = CU[i,5];
					t_sfiP[j+K+1] = CU[i,6];
					s_SP[j+K+1] = CU[i,7];
					t_sfeP[j+K+1] = CU[i,8];
					L_totP[j+K+1] = CU[i,9];
				}
			}
			// On the P side index 0 keeps s_L and t_sfi from the first run's CU row and takes the
			// rest from LAFLY.
			s_LP[0] = CU[0,5];
			t_sfiP[0] = CU[0,6];
			s_SP[0] = LAFLY[17];
			t_sfeP[0] = LAFLY[18];
			L_totP[0] = LAFLY[19];
			for(int i = 0;i<n_tot_app+1;i++)
			{
				t_spP[i] = (L_totP[i]-s_LP[i])/2-t_sfiP[i]-t_sfeP[i];
			}
			
			// The A-side VGR and P-side PIN arrays have a flybar entry at 0 and module i at i+1;
			// the P-side VGR and A-side PIN arrays hold module i at i. The loops below read each
			// with the index it was filled with.
			double[] D_VGR_AE = new double[n_tot_app+1];
			double[] D_VGR_AI = new double[n_tot_app+1];
			double[] RP02A = new double[n_tot_app+1];
			double[] D_VGR_PE = new double[n_tot_app];
			double[] D_VGR_PI = new double[n_tot_app];
			double[] RP02P = new double[n_tot_app];
			double[] D_PIN_AE = new double[n_tot_app];
			double[] D_PIN_AI = new double[n_tot_app];
			double[] RP02A_PIN = new double[n_tot_app];
			double[] D_PIN_PE = new double[n_tot_app+1];
			double[] D_PIN_PI = new double[n_tot_app+1];
			double[] RP02P_PIN = new double[n_tot_app+1];
			for(int i = 0;i<n_tot_app;i++)
			{
				D_VGR_AE[i+1] = PV_DEA[i];
				D_VGR_AI[i+1] = PV_DIA[i];
				RP02A[i+1] = PV_RP02A[i];
				D_VGR_PE[i] = PV_DEP[i];
				D_VGR_PI[i] = PV_DIP[i];
				RP02P[i] = PV_RP02P[i];
				D_PIN_AE[i] = PIN_DEA[i];
				D_PIN_AI[i] = PIN_DIA[i];
				RP02A_PIN[i] = PIN_RP02[i];
				D_PIN_PE[i+1] = PIN_DEP[i];
				D_PIN_PI[i+1] = PIN_DIP[i];
				RP02P_PIN[i+1] = PIN_RP02[i];
			}
			D_VGR_AE[0] = LAFLY[22];
			D_VGR_AI[0] = LAFLY[23];
			RP02A[0] = LAFLY[20];
			D_PIN_PE[0] = LAFLY[26];
			D_PIN_PI[0] = LAFLY[27];
			RP02P_PIN[0] = LAFLY[24];
			
			double[] N_VGRF_P = new double[4];
			double[] N_PINF_P = new double[4];
			double[] min_PINA_P = new double[n_tot_app];
			double[] min_PINP_P = new double[n_tot_app];
			double[] min_VGRA_P = new double[n_tot_app];
			double[] min_VGRP_P = new double[n_tot_app];
			
			// No two Parallel.For iterations write the same slot, and only i = 0 writes the four
			// flybar values. Each other iteration keeps the smallest N that is not NaN;
			// Enumerable.Min throws if all four are NaN.
			Parallel.For(0, n_tot_app+1, i =>
			{
				ModPernoOutput perno = Mod_Perno_VGR_SCC(t_sfiA[i], t_sfeA[i], t_spA[i], D_VGR_AE[i], D_VGR_AI[i], s_LA[i], s_SA[i], RP02A[i]);
				double[] nPerno = new double[] { perno.N1, perno.N2, perno.N3, perno.N4 };
				if(i == 0)
				{
					Console.WriteLine("ZERO");
					for(int k = 0;k<4;k++)
						N_VGRF_P[k] = nPerno[k];
				}
				else
				{
					min_VGRA_P[i-1] = nPerno.Where(n=>!double.IsNaN(n)).Min();
				}
			});
			double N_VGRF_min = N_VGRF_P.Where(n=>!double.IsNaN(n)).Min();
			
			Parallel.For(0, n_tot_app, i =>
			{
				ModPernoOutput perno = Mod_Perno_VGR_SCC(t_sfiP[i+1], t_sfeP[i+1], t_spP[i+1], D_VGR_PE[i], D_VGR_PI[i], s_LP[i+1], s_SP[i+1], RP02P[i]);
				double[] nPerno = new double[] { perno.N1, perno.N2, perno.N3, perno.N4 };
				min_VGRP_P[i] = nPerno.Where(n=>!double.IsNaN(n)).Min();
			});
			
			Parallel.For(0, n_tot_app, i =>
			{
				ModPernoOutput perno = Mod_Perno_VGR_SCC(t_sfiA[i], t_sfeA[i], t_spA[i], D_PIN_AE[i], D_PIN_AI[i], s_LA[i], s_SA[i], RP02A_PIN[i]);
				double[] nPerno = new double[] { perno.N1, perno.N2, perno.N3, perno.N4 };
				min_PINA_P[i] = nPerno.Where(n=>!double.IsNaN(n)).Min();
			});
			
			Parallel.For(0, n_tot_app+1, i =>
			{
				ModPernoOutput perno = Mod_Perno_VGR_SCC(t_sfiP[i], t_sfeP[i], t_spP[i], D_PIN_PE[i], D_PIN_PI[i], s_LP[i], s_SP[i], RP02P_PIN[i]);
				double[] nPerno = new double[] { perno.N1, perno.N2, perno.N3, perno.N4 };
				if(i == 0)
				{
					for(int k = 0;k<4;k++)
						N_PINF_P[k] = nPerno[k];
				}
				else
				{
					min_PINP_P[i-1] = nPerno.Where(n=>!double.IsNaN(n)).Min();
				}
			});
			double N_PINF_min = N_PINF_P.Where(n=>!double.IsNaN(n)).Min();
			
			///////////////
			//	VGR safety factor
			///////////////
			double[] VGR_capA = new double[n_tot_app-1];
			double[] VGR_capP = new double[n_tot_app];
			// Capacities are 0.7 times the material value times the full section area times the
			// count, then 3/4. VGR_capA[i] is module i+1, so module 0 is left out of the A side,
			// matching min_VGRA_P[i+1] and SF_RCG[i+1] in SF_VGRA.
			for(int i = 0;i<n_tot_app-1;i++)
			{
				VGR_capA[i] = 0.7*PV_RP02A[i+1]*Math.PI*(Math.Pow(PV_DEA[i+1],2)/4)*PV_nA[i+1]*3/4;
			}
			for(int i = 0;i<n_tot_app;i++)
			{
				VGR_capP[i] = 0.7*PV_RP02P[i]*Math.PI*(Math.Pow(PV_DEP[i],2)/4)*PV_nP[i]*3/4;
			}
			
			// Each factor is the smaller of the pin-search value and the section capacity over the
			// acting force; SF_VGRF tests the flybar joint against RG2[0] scaled by Hole_ratio
			// plus one.
			double[] SF_VGRP = new double[n_tot_app];
			double[] SF_VGRA = new double[n_tot_app-1];
			for(int i = 0;i<n_tot_app;i++)
			{
				SF_VGRP[i] = Math.Abs(Math.Min(min_VGRP_P[i], VGR_capP[i])/F_G[i]);
			}
			for(int i = 0;i<n_tot_app-1;i++)
			{
				SF_VGRA[i] = Math.Min(min_VGRA_P[i+1], VGR_capA[i])/SF_RCG[i+1];
			}
			double SF_VGRP_min = SF_VGRP.Min();
			double SF_VGRA_min = SF_VGRA.Min();
			double SF_VGRF = N_VGRF_min/(RG2[0]*(Hole_ratio[0]+1));
			SF_VGR = new double[] { SF_VGRA_min, SF_VGRP_min, SF_VGRF }.Min();
			
			///////////////
			//	PIN safety factor
			///////////////
			double[] PIN_capA = new double[n_tot_app];
			double[] PIN_capP = new double[n_tot_app];
			// Pin shear capacity is 0.7 times PIN_tau times the annulus area times the count,
			// halved.
			for(int i = 0;i<n_tot_app;i++)
			{
				PIN_capA[i] = 0.7*PIN_tau[i]*PIN_areaA[i]*PV_nA[i]/2;
				PIN_capP[i] = 0.7*PIN_tau[i]*PIN_areaP[i]*PV_nP[i]/2;
			}
			
			double[] SF_PINP = new double[n_tot_app];
			double[] SF_PINA = new double[n_tot_app];
			for(int i = 0;i<n_tot_app;i++)
			{
				SF_PINP[i] = Math.Abs(Math.Min(min_PINP_P[i], PIN_capP[i])/F_G[i]);
			}
			// The top module's A-side check reads min_PINA_P[1] and every other module its own
			// index. SF_PINF and SF_PINF_P test the flybar joint, the A side against
			// RG2[0]*Hole_ratio[0] and the P side against F_G[0].
			for(int i = 0;i<n_tot_app;i++)
			{
				if(i == 0)
					SF_PINA[i] = Math.Abs(Math.Min(min_PINA_P[i+1], PIN_capA[i])/Math.Sqrt(Math.Pow(xG2[i],2)+Math.Pow(RG2[i],2)));
				else
					SF_PINA[i] = Math.Abs(Math.Min(min_PINA_P[i], PIN_capA[i])/Math.Sqrt(Math.Pow(xG2[i],2)+Math.Pow(RG2[i],2)));
			}
			double SF_PINF = Math.Abs(Math.Min(PIN_capA[0], min_PINA_P[0])/(RG2[0]*Hole_ratio[0]));
			double SF_PINF_P = Math.Min(PIN_capP[0], N_PINF_min)/Math.Abs(F_G[0]);
			double SF_PINP_min = SF_PINP.Min();
			double SF_PINA_min = SF_PINA.Min();
			SF_PIN = new double[] { SF_PINA_min, SF_PINP_min, SF_PINF, SF_PINF_P }.Min();
			
			///////////////
			//	bracket safety factor
			///////////////
			double[] SF9 = new double[n_tot_app];
			// The sign of F_G chooses the capacity: BP_Tpos for a zero or positive load, BP_Tneg
			// for a negative one. SF10 compares 1.35 times BP_L with F_G spread over the width
			// times the smaller of the two heights.
			for(int i = 0;i<n_tot_app;i++)
			{
				if(F_G[i]>=0)
					SF9[i] = Math.Abs(BP_Tpos[i]/F_G[i]);
				else
					SF9[i] = Math.Abs(BP_Tneg[i]/F_G[i]);
			}
			
			double[] SF10 = new double[n_tot_app];
			for(int i = 0;i<n_tot_app;i++)
			{
				SF10[i] = Math.Abs(1.35*BP_L[i]/(F_G[i]/(BP_W[i]*Math.Min(BP_H1[i], BP_H2[i]))));
			}
			
			double[] SF_brackets;
			// With a separate first bracket, module 0 is judged only in SF_bracket_fly and left
			// out of SF_bracket; otherwise SF_bracket_fly stays 0 and is not added to SF_all.
			if(BP[0,11] != 0)
			{
				double[] SF9_mod = new double[n_tot_app-1];
				double[] SF10_mod = new double[n_tot_app-1];
				double[] SF_fly = new double[] { SF9[0], SF10[0] };
				for(int i = 0;i<n_tot_app-1;i++)
				{
					SF9_mod[i] = SF9[i+1];
					SF10_mod[i] = SF10[i+1];
				}
				SF_brackets = new double[] { SF9_mod.Min(), SF10_mod.Min() };
				SF_bracket_fly = SF_fly.Min();
			}
			else
			{
				SF_brackets = new double[] { SF9.Min(), SF10.Min() };
			}
			SF_bracket = SF_brackets.Min();
			
			///////////////
			//	perno safety factor
			///////////////
			double[] SF_PA = new double[n_tot_app];
			double[] SF_PB = new double[n_tot_app];
			// Same sign rule as the brackets, for the A and B columns of each module.
			for(int i = 0;i<n_tot_app;i++)
			{
				if(F_G[i]>=0)
					SF_PA[i] = Math.Abs(P_posA[i]/F_G[i]);
				else
					SF_PA[i] = Math.Abs(P_negA[i]/F_G[i]);
			}
			for(int i = 0;i<n_tot_app;i++)
			{
				if(F_G[i]>=0)
					SF_PB[i] = Math.Abs(P_posB[i]/F_G[i]);
				else
					SF_PB[i] = Math.Abs(P_negB[i]/F_G[i]);
			}
			double SF_perno = new double[] { SF_PA.Min(), SF_PB.Min() }.Min();
			
			///////////////
			//	flybar safety factor
			///////////////
			double Mfly = RG2[0]*Hole_C[0];
			double Mfly_half = Mfly/2;
			double Mfly_dyn = Mfly_half*1.3;
			double Mfly_rear = 0.75*Mfly;
			double Mfly_max = Math.Max(Mfly_dyn, Mfly_rear);
			double x1 = LASFA[12]*Math.Abs(xG2[0])/LASFA[16] + Math.Abs(Mfly_max)/(LASFA[15]*LASFA[17]*(1-LASFA[14]*Math.Abs(xG2[0])/LASFA[13]));
			double x2 = Math.Abs(xG2[0])/LASFA[16] + Math.Abs(Mfly)/LASFA[17];
			double x3 = Math.Abs(xG2[0])/LASFA[16] + Math.Abs(RG2[0]*Hole_C[0])/LASFA[17];
			double x4 = Math.Sqrt(Math.Pow(xG2[0],2)+Math.Pow(RG2[0],2))/(LASFA[7]*LASFA[4]);
			double x5 = RG2[0]*Hole_ratio[0]/(LASFA[7]*LASFA[5]);
			double x6 = Math.Sqrt(Math.Pow(xG2[0],2)+Math.Pow((Hole_ratio[0]-1)*RG2[0],2))/(LASFA[7]*LASFA[6]);
			double x7 = Math.Abs(LASFA[8]/Math.Sqrt(Math.Pow(xG2[0],2)+Math.Pow(RG2[0],2)));
			double x8 = Math.Abs(LASFA[9]/Math.Sqrt(Math.Pow(xG2[0],2)+Math.Pow(RG2[0],2)));
			double x9 = Math.Abs(LASFA[0]*LASFA[7]*LASFA[2]/RG2[0]);
			double x10 = Math.Abs(LASFA[0]*LASFA[7]*LASFA[3]/(RG2[0]*Hole_ratio[0]));
			double x11 = Math.Abs(LASFA[0]/Math.Max(x1, x2));
			double x12 = Math.Abs(LASFA[0]/x3);
			double x13 = Math.Abs(LASFA[10]/Math.Sqrt(Math.Pow(xG2[0],2)+Math.Pow(RG2[0]*(Hole_ratio[0]-1),2)));
			double x14 = Math.Abs(LASFA[11]/Math.Sqrt(Math.Pow(xG2[0],2)+Math.Pow(RG2[0]*(Hole_ratio[0]-1),2)));
			double x15 = LASFA[0]*2.45/x4;
			double x16 = LASFA[0]*2.45/x5;
			double x17 = LASFA[0]*2.45/x6;
			double SF_fly_pos = new double[] { x7, x9, x12, x13 }.Min();
			double SF_fly_neg = new double[] { x8, x10, x11, x14 }.Min();
			double SF_fly_bend = new double[] { x15, x16, x17 }.Min();
			if(xG2[0]>=0)
				SF_flybar = Math.Min(SF_fly_pos, SF_fly_bend);
			else
				SF_flybar = Math.Min(SF_fly_neg, SF_fly_bend);
			
			///////////////
			//	SFC safety factor
			///////////////
			double[] SFC_bend = new double[n_tot_app];
			// SFC_bend adds half of xG2 over column 19 to the hole moment over column 20; the
			// other checks divide the smaller of a column pair by a force component.
			for(int i = 0;i<n_tot_app;i++)
			{
				SFC_bend[i] = Math.Abs(xG2[i]/2)/SFC19[i]+Math.Abs(RG2[i]*Hole_C[i]/SFC20[i]);
			}
			
			double[] SFC_a = new double[n_tot_app];
			for(int i = 0;i<n_tot_app;i++)
			{
				SFC_a[i] = Math.Abs(Math.Min(SFC7[i], SFC8[i])/Math.Sqrt(Math.Pow(xG2[i],2)+Math.Pow(RG2[i],2)));
			}
			double[] SFC_b = new double[n_tot_app];
			for(int i = 0;i<n_tot_app;i++)
			{
				SFC_b[i] = Math.Abs(Math.Min(SFC9[i], SFC10[i])/Math.Sqrt(Math.Pow(xG2[i],2)+Math.Pow(RG2[i],2)));
			}
			double[] SFC_c = new double[n_tot_app];
			for(int i = 0;i<n_tot_app;i++)
			{
				SFC_c[i] = Math.Abs(Math.Min(SFC11[i], SFC14[i])/xG2[i]);
			}
			double[] SFC_d = new double[n_tot_app];
			for(int i = 0;i<n_tot_app;i++)
			{
				SFC_d[i] = Math.Abs(Math.Min(SFC13[i], SFC12[i])/(RG2[i]*Hole_ratio[i]));
			}
			double[] SFC_e = new double[n_tot_app];
			for(int i = 0;i<n_tot_app;i++)
			{
				SFC_e[i] = SFC0[i]/SFC_bend[i];
			}
			double[] SFC_f = new double[n_tot_app];
			for(int i = 0;i<n_tot_app;i++)
			{
				SFC_f[i] = Math.Abs(Math.Min(SFC17[i], SFC16[i])/(RG2[i]*(Hole_ratio[i]-1)));
			}
			
			// MATFLY2 keeps modules 1..n-1 only, so module 0's SFC values never enter SF_SFC;
			// Cast<double>() flattens the 2-D array so Min scans every cell.
			double[,] MATFLY2 =new double[6,n_tot_app-1];
			for(int i = 0; i<n_tot_app-1; i++)
			{
				MATFLY2[0,i] = SFC_a[i+1];
				MATFLY2[1,i] = SFC_c[i+1];
				MATFLY2[2,i] = SFC_d[i+1];
				MATFLY2[3,i] = SFC_f[i+1];
				MATFLY2[4,i] = SFC_e[i+1];
				MATFLY2[5,i] = SFC_b[i+1];
			}
			SF_SFC = MATFLY2.Cast<double>().Min();
			
			///////////////
			//	SAC safety factor
			///////////////
			double[] SAC_lever = new double[n_tot_app-1];
			// SAC values are read at index i while the forces are read at i+1, so each entry pairs
			// module i+1's forces with module i's SAC row values.
			for(int i = 0; i<n_tot_app-1; i++)
			{
				SAC_lever[i] = (Math.Abs(xG2[i+1])*SAC26[i]+RG2[i+1]*SAC27[i])*SAC23[i]/SAC25[i];
			}
			double[] SAC_load = new double[n_tot_app-1];
			for(int i = 0; i<n_tot_app-1; i++)
			{
				SAC_load[i] = Math.Sqrt(Math.Pow(xG2[i+1]/(SAC21[i]*SAC22[i]),2)+Math.Pow(RG2[i+1]/(SAC21[i]*SAC22[i])+SAC_lever[i],2));
			}
			
			double[] SFIN =new double[n_tot_app-1];
			for(int i = 0; i<n_tot_app-1;i++)
			{
				SFIN[i] = Math.Abs(Math.Min(SAC8[i],SAC9[i])/(0.5*Math.Abs(xG2[i+1])));
			}
			// SFW1 and SF2 are filled for every module and SFW, SFH and SFV for all but the last
			// slot, yet MATFLY copies only the first n_tot_app-1 entries of each into SF_SAC.
			double[] SFW1 =new double[n_tot_app];
			for(int i = 0; i<n_tot_app; i++)
			{
				SFW1[i] = SAC0[i]*SAC5[i]*SAC2[i]*Math.Min(SAC18[i],SAC19[i])/Math.Abs(RG2[i]);
			}
			double[] SFW =new double[n_tot_app];
			for(int i = 0; i<n_tot_app-1; i++)
			{
				SFW[i] = 0.7*3/4*SAC20[i]/SAC_load[i];
			}
			double[] SFH =new double[n_tot_app];
			for(int i = 0; i<n_tot_app-1; i++)
			{
				SFH[i] = Math.Abs(Math.Min(SAC10[i],SAC11[i])/(RG2[i+1]*Hole_ratio[i+1]));
			}
			double[] SF2 =new double[n_tot_app];
			for(int i = 0; i<n_tot_app; i++)
			{
				SF2[i] = Math.Abs(Math.Min(SAC6[i],SAC7[i])/Math.Sqrt(Math.Pow(RG2[i],2)+Math.Pow(xG2[i],2)));
			}
			double[] SFW2 =new double[n_tot_app-1];
			for(int i = 0; i<n_tot_app-1; i++)
			{
				SFW2[i] = Math.Abs(Math.Min(SAC12[i],SAC13[i])/(0.5*xG2[i+1]));
			}
			double[] SFV =new double[n_tot_app];
			for(int i = 0; i<n_tot_app-1; i++)
			{
				SFV[i] = Math.Abs(Math.Min(SAC14[i+1],SAC15[i+1])/(RG2[i+1]*(Hole_ratio[i+1]-1)));
			}

			double[,] MATFLY =new double[7,n_tot_app-1];
			for(int i = 0; i<n_tot_app-1; i++)
			{
				MATFLY[0,i] = SFIN[i];
				MATFLY[1,i] = SFW1[i];
				MATFLY[2,i] = SFW[i];
				MATFLY[3,i] = SF2[i];
				MATFLY[4,i] = SFW2[i];
				MATFLY[5,i] = SFV[i];
				MATFLY[6,i] = SFH[i];
			}
			SF_SAC = MATFLY.Cast<double>().Min();
			
			// SafetyFactorArray lists the groups in this order, with the flybar bracket factor as
			// an eighth entry only when a separate first bracket is flagged.
			double[] SF_all;
			if(BP[0,11] != 0)
				SF_all = new double[] { SF_VGR, SF_PIN, SF_bracket, SF_perno, SF_flybar, SF_SFC, SF_SAC, SF_bracket_fly };
			else
				SF_all = new double[] { SF_VGR, SF_PIN, SF_bracket, SF_perno, SF_flybar, SF_SFC, SF_SAC };
			Safety_Factor = SF_all.Min();
			
			// PuntoApp carries sh_pos and w_imposs_pos_auto the warning flag;
			// ArraySolveOutputConvert reads both together with ConfigNo.
			ArraySolveOutput aso = new ArraySolveOutput();
			aso.Front_Load = Front_Load;
			aso.Rear_Load = Rear_Load;
			aso.Safety_Factor = Safety_Factor;
			aso.TotalLoad = TotalLoad;
			aso.ShHole = SHole;
			aso.PuntoApp = sh_pos;
			aso.ConfigNo = Config_NUmber;
			aso.w_imposs_pos_auto = FB_warning;
			aso.SafetyFactorArray = SF_all;
			return aso;
		}
		
		/// <summary>
		/// Groups consecutive identical names into runs: M gets each run's 1-based table index, N
		/// its length, and ang_inp the run's splays in one column. Names {a, a, b} with splays {0,
		/// 2, 3} give N_AK 2, N {2, 1, 0, 0}, ang_inp[0,0] 0, [1,0] 2 and [0,1] 3. M and N hold
		/// four runs. An empty name array returns null.
		/// </summary>
		public InputInterfaceOutput Input_Interface(int n_tot_speakers, string[] array_name_speakers, double[] splay_angles)
		{
			
			double[,] ang_inp = new double[n_tot_speakers,4];
			int N_AK = 1;
			int[] M=new int[4];
			int[] N=new int[4];
			if(array_name_speakers.Length == 0)
				return null;
			M[0] = DeviceNameToTableIndex(array_name_speakers[0]);
			N[0] = 1;
			// Only the first name decides the adjustment, and the array is changed in place, so
			// the caller's splay array changes too.
			SplayAngleAdjusting(array_name_speakers[0], ref splay_angles);
			
			for(int i = 1; i < n_tot_speakers; i++)
			{
				if (array_name_speakers[i] != array_name_speakers[i-1])
				{
					N_AK = N_AK+1;
					M[N_AK-1] = DeviceNameToTableIndex(array_name_speakers[i]);
					N[N_AK-1] = 1;
				}
				else
				{
					N[N_AK-1] = N[N_AK-1]+1;
				}
			}
			int j = 0;
			
			for (int i = 0;i < N. Length ;i++)
			{
				for(int j1=0;j1<N[i];j1++)
				{
					ang_inp[j1,i] = splay_angles[j++];
				}
			}
			
			var result = new InputInterfaceOutput();
			result.N_AK = N_AK;
			result.N = N;
			result.M = M;
			result.ang_inp = ang_inp;
			return result;
		}
		
		/// <summary>
		/// Maps a model name to its 1-based row in the DataSource tables, which is why callers
		/// subtract 1; an unknown name throws NotImplementedException.
		/// </summary>
		int DeviceNameToTableIndex(string name)
		{
			switch (name) {
			case "TTL33-A II":
				return 1;
			case "TTL33 AFTER KART":
				return 2;
			case "TTL55-A":
				return 3;
			case "TTL31-A":
				return 4;
			case "TTL12-AS":
				return 5;
			case "TTL36-A":
				return 6;
			case "NX L23-A":
				return 7;
			case "HDL20-A":
				return 8;
			case "HDL18-AS":
				return 9;
			case "KART55":
				return 10;
			case "HDL10-A":
				return 11;
			case "HDL15-AS":
				return 12;
			case "HDL50-A":
				return 13;
			case "HDL6-A":
				return 14;
			case "HDL12-AS":
				return 15;
			case "HDL30-A":
				return 16;
			case "HDL28-A":
				return 17;
			case "HDL26-A":
				return 18;
			case "HDL38-AS":
				return 19;
			case "HDL36-AS":
				return 20;
			case "HDL35-AS":
				return 21;
			case "GTR 12":
				return 22;
			case "GTR 15":
				return 23;
			case "GTX 10":
				return 24;
			case "GTX 12":
				return 25;
			default:
				throw new NotImplementedException("missing device name case");
			}
		}
		
		/// <summary>
		/// For the two listed names a splay of exactly 0 becomes 0.5 and one of 1 becomes 1.5; the
		/// second test sees 0.5, not 1, so a 0 never ends up as 1.5. Other names leave the array
		/// untouched.
		/// </summary>
		void SplayAngleAdjusting(string name, ref double[] splay_angles)
		{
			switch (name) {
			case "HDL6-A":
				for (int i = 0; i < splay_angles.Length; i++) {
					if(splay_angles[i] == 0) splay_angles[i]=0.5;
					if(splay_angles[i] == 1) splay_angles[i]=1.5;
				}
				break;
			case "HDL26-A":
				for (int i = 0; i < splay_angles.Length; i++) {
					if(splay_angles[i] == 0) splay_angles[i]=0.5;
					if(splay_angles[i] == 1) splay_angles[i]=1.5;
				}
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Public entry that runs the pin search with chosen inputs and returns its output
		/// unchanged.
		/// </summary>
		public ModPernoOutput ModPernoTest(double sfi, double sfs, double sp, double De, double Di, double si, double ss, double RP02)
		{
			return Mod_Perno_VGR_SCC(sfi, sfs, sp, De, Di, si, ss, RP02);
		}
		
		/// <summary>
		/// Finds, for each of four load cases, the load N at which the pin's combined stress
		/// reaches RP02, and an Ne bounded by bending, RP02*W over the moment, and by 0.7*RP02 over
		/// the shear. Each search starts at N = 1 and moves N by (RP02 - stress)/100 until the
		/// stress is within 0.2 of RP02, so a stress 100 above target lowers N by 1.
		/// </summary>
		private ModPernoOutput Mod_Perno_VGR_SCC(double sfi, double sfs, double sp, double De, double Di, double si, double ss, double RP02)
		{
			
//			////////////////////////////////////////////////
//			//Calcolo Nmin per il perno scelto
//			////////////////////////////////////////////////
			double Ap = Math.PI*((Math.Pow(De,2)-Math.Pow(Di,2))/4);			//Area del perno
			double W = Math.PI*((Math.Pow(De,4)-Math.Pow(Di,4))/(De*32));		//Modulo di resistenza flessionale
			double S = (Math.Pow(De,3)-Math.Pow(Di,3))/6;						//Modulo di resistenza a taglio
			double sT = sfi*2+si;
			double sPM = (sfs+ss)/3;
			double WRP02 = RP02*W;
			double multTaglio;

			//Calcolo della Ne per il perno
			if(Di == 0)
			{
				// A solid pin (Di 0) multiplies the average shear by 4/3 and a hollow one by 2;
				// sigtauy, and so every Ne, uses it.
				multTaglio = 4.0/3;
			}
			else 
			{
				multTaglio = 2;
			}
			
			//N flessione
			double sigXpar = 0;
			double sigtauy = 0;
			double N1 = 1;
			double RP02Max = 500;
			double Ne1;
			double extraDist = 0;
			
			// In the bending case Msup1 = 0.5*N1/(N1/sT) is always sT/2, 10 for sT 20, so only
			// Fxzpar grows with N1. The stress compared with RP02 is sqrt(tautot^2 + 3*tauzy^2).
			while(Math.Abs(RP02Max-RP02)>=0.2)
			{
				double Fxzpar = 0.5*N1;
				extraDist = N1/sT;
				double Msup1 = Fxzpar/extraDist;
				sigXpar = Fxzpar*(sPM+Msup1+sp)-(extraDist*Math.Pow(Msup1,2)/2);
				sigtauy = multTaglio*Fxzpar/Ap;
				double tauzy = Fxzpar/Ap;
				double tautot = sigXpar/S;
				RP02Max = Math.Sqrt(Math.Pow(tautot,2)+3*Math.Pow(tauzy,2));
				if(Math.Abs(RP02Max-RP02)<0.2){
					N1 = Math.Abs(N1);
				}
				
				else{
					N1 = N1+(-RP02Max+RP02)/100;
				}
			}
			
			Ne1 = Math.Min(N1*WRP02/sigXpar,N1*0.7*RP02/sigtauy);
				
			//N-pressione
			double N2 = 1;
			double RP02Max2 = 500;
			double Mdir;
			
			// The pressure case uses the arm sPM + sp with no correction term.
			while(Math.Abs(RP02Max2-RP02)>=0.2)
			{
				double Fxzmin = 0.5*N2;
				Mdir = Fxzmin*(sPM+sp);
				sigXpar = Mdir;
				sigtauy = multTaglio*Fxzmin/Ap;
				double tauzy = Fxzmin/Ap;
				double tautot = sigXpar/S;
				RP02Max2 = Math.Sqrt(Math.Pow(tautot,2)+3*Math.Pow(tauzy,2));
				if(Math.Abs(RP02Max2-RP02)<0.2){
					N2 = Math.Abs(N2);
				}
				else{
					N2 = N2+(-RP02Max2+RP02)/100;
				}			
			}
						
			double Ne2 = Math.Min(N2*WRP02/sigXpar,N2*0.7*RP02/sigtauy);	
			
			
			//N fly forward		
			double N3 = 1;
			double RP02Max3 = 500;
			// Both fly cases use the length sT + 2*sp + 2*sPM, splitting N in proportion to the
			// two arms; only the forward case subtracts a distributed term from the moment.
			double xdelta = 2*sp;
			
			double X_LTlenght = sT+xdelta+2*sPM;
			
			while(Math.Abs(RP02Max3-RP02)>=0.2)
			{
				double T1 = N3/sT;
				double LtoL = N3/X_LTlenght*(sPM+sT/2);
				double LtoLg = N3/X_LTlenght*(sT/2+xdelta+sPM);
				double Msup3 = LtoL/T1;
				Mdir = LtoL*(sPM+Msup3+xdelta)-T1*Math.Pow(Msup3,2)/2;
				sigXpar = Mdir;
				sigtauy = multTaglio*LtoLg/Ap;
				double tauzy = LtoLg/Ap;
				double tautot = sigXpar/S;
				RP02Max3 = Math.Sqrt(Math.Pow(tautot,2)+3*Math.Pow(tauzy,2));
				
				if(Math.Abs(RP02Max3-RP02)<0.2){
					N3 = Math.Abs(N3);
				}
				else{
					N3 = N3+(-RP02Max3+RP02)/100;
				}
			}
			
			double Ne3 = Math.Min(N3*WRP02/sigXpar,N3*0.7*RP02/sigtauy);
			
			//N fly Push
			double N4 = 1;
			double RP02Max4 = 500;
			while(Math.Abs(RP02Max4-RP02)>=0.2)
			{
				double M1 = N4/X_LTlenght*(sPM+sT/2);
				double M2 = N4/X_LTlenght*(sT/2+xdelta+sPM);
				sigXpar = M1*(sPM+xdelta);
				sigtauy = multTaglio*M2/Ap;
				double tauzy = M2/Ap;
				double tautot = sigXpar/S;
				RP02Max4 = Math.Sqrt(Math.Pow(tautot,2)+3*Math.Pow(tauzy,2));
				if(Math.Abs(RP02Max4-RP02)<0.2){
					N4 = Math.Abs(N4);
				}
				else{
					N4 = N4+(-RP02Max4+RP02)/100;
				}
			}
			
			double Ne4 = Math.Min(N4*WRP02/sigXpar,N4*0.7*RP02/sigtauy);			
			
			
			var result = new ModPernoOutput();
			result.N1 = N1;
			result.N2 = N2;
			result.N3 = N3;
			result.N4 = N4;
			result.Ne1 = Ne1;
			result.Ne2 = Ne2;
			result.Ne3 = Ne3;
			result.Ne4 = Ne4;
			return result;
		}

		public static double RadianToDegree(double angle)
		{
		   return angle * (180.0 / Math.PI);
		}
		
		public static double DegreeToRadian(double angle)
		{
			return Math.PI * angle / 180.0;
		}
		
		/////////////////
		//	autosplay
		//////////////
		public AutosplayOutput Autosplay(List<System.Drawing.PointF> platea, double h_cassa, double h_flybar, double h_cluster, uint n_moduli, double max_splay, double altezza_ascoltatore)
		{
			// teta1 aims the top module's centre at platea[0], and a second angle runs from the
			// module n_moduli-1 heights lower to platea[1]. Their difference, rounded to whole
			// degrees, is the total to spread over the splays. Needs at least two modules and two
			// points.
			var output = new AutosplayOutput();
			output.splay = new double[n_moduli];
	
			double teta1 = Math.Atan((h_cluster-h_flybar-h_cassa/2-platea[0].Y)/platea[0].X);	//teta1
			output.teta1_deg = RadianToDegree(teta1);
			int decimals = 1;
			// One-decimal rounding: scale by 10, round away from zero, divide, so 12.34 becomes
			// 12.3 and 12.36 becomes 12.4.
			output.teta1_deg = Math.Round(Math.Pow(10, decimals)*output.teta1_deg, rounding)/Math.Pow(10,decimals);
			
			double temp1 = Math.Atan((h_cluster-h_flybar-h_cassa/2-(n_moduli-1)*h_cassa-platea[1].Y)/platea[1].X);
			double srg1_mod1_deg = RadianToDegree(temp1);
			srg1_mod1_deg = Math.Round(Math.Pow(10,decimals)*srg1_mod1_deg, rounding)/Math.Pow(10,decimals);
			
			double SUSPtiltd_tot = Math.Round(srg1_mod1_deg-output.teta1_deg,rounding);
			
			output.max_dist = CalcMaxDist(platea,h_cassa, h_flybar, h_cluster);
			double DM = Math.Sqrt(Math.Pow(platea[1].X,2)+Math.Pow(h_cluster-(h_flybar+h_cassa*(n_moduli-1)+h_cassa/2)-platea[1].Y,2));
			// rapp1 is the ratio of the two distances. splay[1] is the total over (1 + rapp1/3),
			// shared by n_moduli, then clamped to 0 below and to max_splay/rapp1 above, so the
			// last splay, limit*rapp1, stays within max_splay.
			double rapp1 = output.max_dist/DM;
			output.splay[0] = 0;
			output.splay[1] = SUSPtiltd_tot/(1+rapp1/3)/n_moduli;
			double limit = 0;
			
			if(output.splay[1]<0)
				limit = 0;
			else
			{
				if(output.splay[1]>max_splay/rapp1)
					limit = max_splay/rapp1;
				else
					limit = output.splay[1];
			}
			
			output.splay[1] = limit;			//set method splay
			double tot_sp = output.splay[1];
			
			// Later splays grow geometrically up to limit*rapp1 at the last module: with limit 1,
			// rapp1 2 and five modules, splays 2..4 are 1.41, 1.68 and 2.
			for(int i = 2;i<n_moduli;i++)
			{
				output.splay[i] = limit*Math.Pow(rapp1,((double)i/(n_moduli-1)));
				tot_sp = tot_sp + output.splay[i];
			}
			
			double percent = tot_sp/(SUSPtiltd_tot)*100;
			
			///////////////
			//	Revise second module orientation
			///////////////
			
			int idle_counter = 1;
			// Each pass rescales splays 1..n-1 by the shortfall, capping each at max_splay, then
			// rebuilds the chain from teta1 to get the total actually needed to reach platea[1].
			// The loop ends when percent is exactly 100, when it is NaN since both comparisons are
			// then false, or after 49 passes because idle_counter starts at 1.
			while((percent<100) | (percent>100))
			{
				tot_sp = 0;
				for(int i = 1; i<n_moduli;i++)
				{
					if((output.splay[i]/(percent/100)) > max_splay)
					{
						output.splay[i] = max_splay;
						tot_sp = tot_sp + output.splay[i];
					}
					else
					{
						output.splay[i] = output.splay[i]/(percent/100);
						tot_sp = tot_sp + output.splay[i];
					}
				}
				
				double y_temp = 0;
				double x_temp = 0;
				double teta = output.teta1_deg;
				
				// x_temp sums h_cassa*cos and y_temp h_cassa*sin of each module at its running
				// angle, giving the chain's drop and reach.
				for(int i = 0;i<n_moduli;i++)
				{
					teta = teta + output.splay[i];
					double sp_temp = DegreeToRadian(teta);			//modulo
					x_temp = x_temp + h_cassa*Math.Cos(sp_temp);
					y_temp = y_temp + h_cassa*Math.Sin(sp_temp);
				}
		
				// sp_temp2 is the angle from vertical of the line from the chain's end to
				// platea[1]; 90 minus it, in degrees, less teta1 is the new total target.
				double sp_temp2 = Math.Asin((Math.Abs(y_temp)+Math.Abs(platea[1].X))/Math.Sqrt(Math.Pow(Math.Abs(y_temp)+Math.Abs(platea[1].X),2)+Math.Pow((h_cluster-x_temp-platea[1].Y),2)));
				double sp_temp3 = RadianToDegree(sp_temp2);
				sp_temp3 = Math.Round(Math.Pow(10,decimals)*sp_temp3, rounding)/Math.Pow(10,decimals);
				
				double sp_temp4 = 90-sp_temp3;
				SUSPtiltd_tot = sp_temp4-output.teta1_deg;
				percent = tot_sp/SUSPtiltd_tot*100;
				
				idle_counter++;
				if(idle_counter == 50)				//idle_counter pari a 50 per evitare comportamenti in loop dell'interfaccia flash
					break;
			}

			return output;
		}
		
		/// <summary>
		/// Straight-line distance from the top module's centre, h_flybar plus half a module below
		/// h_cluster, to platea[0].
		/// </summary>
		public double CalcMaxDist(List<System.Drawing.PointF> platea, double h_cassa, double h_flybar, double h_cluster)
		{
			return Math.Sqrt(Math.Pow(platea[0].X,2)+Math.Pow(h_cluster-(h_flybar+h_cassa/2)-platea[0].Y,2));
		}

		/// <summary>
		/// Picks a low-frequency preset from the module count and, per module, a high-frequency
		/// preset from air absorption at 7000 Hz over its distance. Eight modules give presetLF 2.2
		/// and presetLF_local 2. DIST is changed in place, and values at or below zero become 1.
		/// </summary>
		public BasePresetOutput Preset_Calculator(int n_moduli, double Temp_deg, double hr, double[] DIST, string nome_modulo)
		{
			var output = new BasePresetOutput();
             
			//////////////
			// LF, only the optimal is kept
			//////////////
             
			double presetLF = 0;
			  
			// Counts below 5 and 5 itself give 1.1; any count above 14 gives 4.3.
			if(n_moduli<5)
				presetLF = 1.1;
			if(n_moduli == 5)
				presetLF = 1.1;
			if(n_moduli == 6)
				presetLF = 1.2;
			if(n_moduli == 7)
				presetLF = 2.1;
			if(n_moduli == 8)
				presetLF = 2.2;
			if(n_moduli == 9)
				presetLF = 2.2;
			if(n_moduli == 10)
				presetLF = 3.1;
			if(n_moduli == 11)
				presetLF = 3.1;
			if(n_moduli == 12)
				presetLF = 3.2;
			if(n_moduli == 13)
				presetLF = 4.1;
			if(n_moduli == 14)
				presetLF = 4.2;
			if(n_moduli>14)
				presetLF = 4.3;

			double presetLF_local = 0;
 
			if(n_moduli<=6)
				presetLF_local = 1;	
			if(n_moduli>6 && n_moduli<=9)
				presetLF_local = 2;
			if(n_moduli>9 && n_moduli<=12) 
				presetLF_local = 3;
			if(n_moduli>12)
				presetLF_local = 4;
			
			//////////////
			// Big brass index for octave adjustment
			//////////////
			
			int brassarray;
			if(nome_modulo == "TTL33-A II" ||nome_modulo == "TTL55-A")
				brassarray=0;
			else
				brassarray=0;
				
			//////////////
			// HF
			//////////////
			
			char[] presetHF_local = new char [n_moduli];				//new parameter due to double nature of system
			double[] presetHF =new double[n_moduli];
	         
			for(int i=0;i<n_moduli;i++)
			{
				DIST[i] = DIST[i] - brassarray;					//per ora dist è un parametro della funzione
				if(DIST[i]<=0)
					DIST[i] = 1;
	
				// AirAbsorption_Comp_v4 returns one value per 1 Hz bin from 1 Hz up, so index 6999
				// is 7000 Hz.
				double[] temp2 = AirAbsorption_Comp_v4(Temp_deg,hr,DIST[i], 48000);			//calcolo del vettore di attenuzione
	
				double temp3 = temp2[6999];							//valore alle alte
	
				double min_mid = 9999999.0;
				int TMid = 0;
	
				// Picks the entry of model.val_7000 among indices 1..14 closest to that
				// attenuation; a tie keeps the lower index, and index 0 is never compared.
				for(int j=1; j<15;j++)
				{
					double min_mid_ltz = Math.Abs(model.val_7000[j]-temp3);
				
					if(min_mid_ltz<min_mid)
					{
						min_mid=min_mid_ltz;
						TMid = j;					//il thresholding del metodo presente per individuare il modulo col range più strutturato
					}
				}
				presetHF[i] = TMid;
	
				// Index bands map to letters: up to 4 is 'C', 5 to 8 'M', 9 to 12 'F', 13 and 14
				// 'H'.
				if(presetHF[i]<=4)
					presetHF_local[i] = 'C';
			
				if(presetHF[i]>4 && TMid<=8)
					presetHF_local[i] = 'M';
		
				if(presetHF[i]>8 && TMid<=12)
					 presetHF_local[i] = 'F';
		
				if(presetHF[i]>12 && TMid<=15)
					 presetHF_local[i] = 'H';
			}
			
			output.presetHF = presetHF;
			output.presetHF_local = presetHF_local;
			output.presetLF = presetLF;
			output.presetLF_local = presetLF_local;
			return output;
	    }

		/// <summary>
		/// Saturation pressure and molar humidity come from temperature and hr, then oxygen and
		/// nitrogen relaxation frequencies, then the absorption coefficient in dB per unit
		/// distance, which is multiplied by s. For fs 48000 there are 23999 bins with w[i] = i + 1
		/// Hz.
		/// </summary>
		private double[] AirAbsorption_Comp_v4(double Temp_deg, double hr, double s, int fs = 48000)
		{
	        double[] w = new double[fs/2-1];
			for(int i=0;i<fs/2-1;i++)
				w[i] = i+1;
	
			//% i.  Defining constant
	
			double pref = 101.325;						//% [kPa]
			double Tref = 293.15;						//% [K]
			double Tzero = 273.16;						//% [K]
			double Tr = Tzero + Temp_deg;				//% [K]
	
			//%%%%%%%%%%%%%%%%%%%%%%%%%%
			//% ii. Saturation vapour pressure
			//%%%%%%%%%%%%%%%%%%%%%%%%%%
			double psat = pref*Math.Pow(10, (-6.8346*Math.Pow(Tzero/Tr, 1.261)+4.6251));
	
			//%%%%%%%%%%%%%%%%%%%%%%%%%%
			//% iii. Molar
			//%%%%%%%%%%%%%%%%%%%%%%%%%%
			double hm = hr*(psat/pref);
	
			//%%%%%%%%%%%%%%%%%%%%%%%%%%
			//% iv. Relaxation
			//%%%%%%%%%%%%%%%%%%%%%%%%%%
			double fro = Math.Pow(Tr/Tref, -0.5)*(9+280*hm*Math.Exp(-4.17*(Math.Pow(Tr/Tref, -0.333333333333333333)-1)));
			double frn = 24.0 + 4.04e4*hm*((0.02+hm)/(0.391+hm));
	
			//%%%%%%%%%%%%%%%%%%%%%%%%%%
			//% v. Attenuation coeff
			//%    Atmospheric absorption
			//%    coefficient,a
			//%%%%%%%%%%%%%%%%%%%%%%%%%%
			double[] attcoefo = new double [fs/2-1];
			double[] attcoefn = new double[fs/2-1];
			double[] attcoef = new double[fs/2-1];
			double[] tot_att = new double[fs/2-1];
			for(int i=0;i<fs/2-1;i++)
			{
				attcoefo[i] = 0.1068*Math.Exp(-3352/Tr)*Math.Pow(fro+Math.Pow(w[i],2)/fro,-1);
				attcoefn[i] = Math.Pow(Tr/Tref, -2.5)*(0.01275*Math.Exp(-2239.1/Tr)*Math.Pow(frn+Math.Pow(w[i], 2)/frn, -1) + attcoefo[i]);
				attcoef[i] = 8.686*Math.Pow(w[i], 2)*(1.84e-11*Math.Pow(Tr/Tref, 0.5)+attcoefn[i]);
				tot_att[i] = attcoef[i]*s;
				//total attenuation coeff (air attenuation*DISTANCE END TO END)
			}
			return tot_att;
		}
		
		/// <summary>
		/// Module 0 uses max_dist from the top aim. Each later module takes teta1 plus the splays
		/// so far, lowers its height by h_cassa/cos and meets the floor line through platea[0] and
		/// platea[1], whose slope is (platea[1].Y - platea[0].Y)/(platea[1].X - platea[0].X). DIST
		/// is the distance to that point, and H_last_mod the height left below the last module.
		/// </summary>
		public DistanceOutput Distance(int n_moduli, double h_cluster, double h_cassa, double h_flybar, double max_dist, double teta1_deg, double[] splay, List<System.Drawing.PointF> platea)
		{
			var output = new DistanceOutput();
			output.DIST = new double[n_moduli];
			output.x_int_2 = new double[n_moduli];
			output.y_int_2 = new double[n_moduli];
			
			double teta1 = DegreeToRadian(teta1_deg);
			double[] Hriga = new double[n_moduli];
			double[] DISTddr = new double[n_moduli];
			double[] Hcompleta = new double[n_moduli];
			double[] Xriga = new double[n_moduli];
			double[] H_pavimento = new double[n_moduli];
			double[] pendenza = new double[n_moduli];
			double[] coeffA = new double[n_moduli];
			
			Hriga[0] = h_cluster-(h_cassa/2+h_flybar)/Math.Cos(teta1)-platea[0].Y;	//Initializing first module horiz dist 
			DISTddr[0] = (h_cassa/2+h_flybar)*Math.Sin(teta1)+max_dist;
			output.DIST[0] = Math.Sqrt(Math.Pow(Hriga[0],2)+Math.Pow(DISTddr[0],2));
			
			Hcompleta[0] = Hriga[0]+platea[0].Y;
			Xriga[0] = DISTddr[0];
			H_pavimento[0] = Hriga[0];
			
			output.y_int_2[0] = platea[0].Y;
			output.x_int_2[0] = platea[0].X;
			
			double sp_temp = teta1_deg;
			double sp_temp2 = 0;
			
			for(int i = 1; i<n_moduli;i++)
			{
				sp_temp = sp_temp+splay[i];
				sp_temp2 = DegreeToRadian(sp_temp);
				
				for(int h = 1;h<=i;h++)
				{
					Hcompleta[i] = Hcompleta[i-1]-h_cassa/Math.Cos(sp_temp2);
				}
				
				Hriga[i] = Hcompleta[i];
				
				// pendenza keeps the slope's magnitude, and coeffA = Hriga/pendenza is the
				// horizontal run over which the axis drops Hriga; x_int_2 reports it with y_int_2
				// set to 0.
				if(sp_temp2 >= 0)
					pendenza[i] = Math.Tan(sp_temp2);
				else
					pendenza[i] = -Math.Tan(sp_temp2);
				
				coeffA[i] = Hriga[i]/pendenza[i];
				
				Xriga[i] = (coeffA[i]*Math.Abs(Math.Sin(sp_temp2))-platea[0].Y+platea[0].X*(platea[1].Y-platea[0].Y)/(platea[1].X-platea[0].X))/((platea[1].Y-platea[0].Y)/(platea[1].X-platea[0].X)+Math.Abs(Math.Tan(sp_temp2)));
				
				H_pavimento[i] = Math.Abs(Math.Tan(sp_temp2))*Xriga[i]+coeffA[i]*Math.Abs(Math.Sin(sp_temp2));
				
				output.DIST[i] = Math.Sqrt(Math.Pow(Xriga[i],2)+Math.Pow(H_pavimento[i],2));
				
				output.x_int_2[i] = coeffA[i];
				output.y_int_2[i] = 0;
			}
			
			//CACOLO SPAZIO RESIDUO
			output.H_last_mod = Hriga[n_moduli-1]-h_cassa/2*Math.Cos(sp_temp2);
			return output;
		}
	}
}
